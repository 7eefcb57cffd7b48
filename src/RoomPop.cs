/*
 * Helpers for a room object that spawn a dust effect loaded from Resources at its position, play
 * its RoomHide clip, or destroy the whole GameObject.
 */
using UnityEngine;

public class RoomPop : MonoBehaviour
{

    public void Done()
    {
        //Instantiate Dust Effect          
        Instantiate(Resources.Load("Effects/RoomPop_Dust"), transform.position, Quaternion.identity);
    }

    public void Hide()
    {
        GetComponent<Animation>().Play("RoomHide");
    }

    public void Delete()
    {
        Destroy(this.gameObject);
    }

    public void Shake()
    {
    }
}
