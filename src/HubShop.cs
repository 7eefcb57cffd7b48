/*
 * Hides the roof and darkens the shop while a Player-tagged collider is inside this trigger, and
 * restores both when it leaves.
 */
using UnityEngine;

public class HubShop : MonoBehaviour
{
    public GameObject roof;

    public ShopDarken shopDarken;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            roof.SetActive(false);
            shopDarken.EnterShop();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            roof.SetActive(true);
            shopDarken.ExitShop();

        }
    }
}
