/*
 * Each time it is taken from the pool, it spawns the currency pickup group prefab through the pool
 * at its own position. Returning it to the pool does nothing.
 */
using UnityEngine;
using DralaVia.Pooling;

public class TreasurebotDeathCurrency : MonoBehaviour, iPoolable
{
    public void Initialize()
    {
        ObjectPoolingManager.instance.Instantiate(Resources.Load<GameObject>("Items/Pickup_Currency_Group"), transform.position, Quaternion.identity);
    }

    public void Deactivate()
    {
        
    }
}
