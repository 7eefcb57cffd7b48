/*
 * Makes random pickups: Roll chooses a type, and each GetRandomPickup overload wraps either that
 * rolled type or a caller-chosen type in a new Pickup whose amount is always 1.
 */
using UnityEngine;

namespace Pickups
{
    public class PickupManager : MonoBehaviour
    {
        public static readonly int SHIELDWEIGHT = 40;
        public static readonly int CHARGEWEIGHT = 60;

        public static Pickup.PickupType Roll()
        {
            // Integer Random.Range excludes its upper bound, so num runs from 0 to 100. Values
            // 0–40 (41 of 101) return Shield and 41–100 return Health.
            int num = Random.Range(0, 101);

            if (num <= SHIELDWEIGHT)
            {
                return Pickup.PickupType.Shield;
            }

            return Pickup.PickupType.Health;
        }

        public static Pickup GetRandomPickup()
        {
            Pickup.PickupType type = Roll();
            int amount = 1;
            Pickup pickup = new Pickup(type, amount);

            return pickup;
        }

        public static Pickup GetRandomPickup(Pickup.PickupType type)
        {
            int amount = 1;
            Pickup pickup = new Pickup(type, amount);

            return pickup;
        }
    }
}
