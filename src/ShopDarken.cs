using UnityEngine;

// Darkens the hub around a shop while a player is inside it (HubShop's trigger): the darkness stays up until the last player leaves.
public class ShopDarken : MonoBehaviour
{
    public GameObject Darkness;

    int playersInside;

    public void EnterShop()
    {
        playersInside++;
        Darkness.SetActive(true);
    }

    public void ExitShop()
    {
        playersInside = Mathf.Max(0, playersInside - 1);
        if (playersInside == 0)
        {
            Darkness.SetActive(false);
        }
    }
}
