/*
 * Holds one pickup's kind and quantity. Both properties have private setters, so other classes can
 * read them but only the constructor sets them.
 */
using UnityEngine;

namespace Pickups
{
    public class Pickup
    {
        public enum PickupType
        {
            Health = 0,
            Shield = 1,
            Charge = 2,
        }

        private PickupType _Type;
        private int _Amount;

        public PickupType Type
        {
            get { return _Type; }
            private set { _Type = value; }
        }
        public int Amount
        {
            get { return _Amount; }
            private set { _Amount = value; }
        }

        /// <summary>
        /// Stores the values unchecked, so any amount, including zero or a negative one, is kept as
        /// given.
        /// </summary>
        public Pickup(PickupType type, int amount)
        {
            Type = type;
            Amount = amount;
        }
    }
}
