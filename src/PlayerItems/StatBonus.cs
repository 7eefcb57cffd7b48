/*
 * Serializable stat bonus that pairs a keycode and display name with a base stat type and a float
 * amount. It can be copied from a StatBonusNode's template item.
 */
using UnityEngine;
using PlayerData;

namespace PlayerItems
{
    [System.Serializable]
    public class StatBonus
    {
        [SerializeField]
        private PlayerManager.BaseStatType _Type;
        [SerializeField]
        private float _Amount;
        /// <summary>
        /// These backing fields are public, so callers can write them directly or through the
        /// properties. Both routes reach the same value.
        /// </summary>
        [SerializeField]
        public string _Keycode = string.Empty;
        [SerializeField]
        public string _DisplayName = string.Empty;

        public string Keycode {
            get { return _Keycode; }
            set { _Keycode = value; }
        }
        public string DisplayName {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        public PlayerManager.BaseStatType Type {
            get { return _Type; }
            set { _Type = value; }
        }
        public float Amount {
            get { return _Amount; }
            set { _Amount = value; }
        }
        
        public StatBonus() { }

        /// <summary>
        /// Copies all four values from the node's template item. The amount is kept as a float,
        /// with no range check.
        /// </summary>
        public StatBonus(StatBonusNode node) {
            Keycode = node._Item.Keycode;
            DisplayName = node._Item.DisplayName;
            Type = node._Item.Type;
            Amount = node._Item.Amount;
        }
    }
}
