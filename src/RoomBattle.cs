/*
 * ReduceCount decrements count and returns false, also clearing canSpawn, once count reaches zero;
 * starting from 4, the fourth call does this.
 */
using UnityEngine;

public class RoomBattle : MonoBehaviour {

    public bool canSpawn = true;
    public int count = 4;

    void Start () {
		
	}
	
    public void StartBattleRoom()
    {

    }

    public bool ReduceCount()
    {
        count--;
        if(count <= 0)
        {
            canSpawn = false;
            return false;
        }
        return true;
    }
}
