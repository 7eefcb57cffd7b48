/*
 * Serializable trinket with a keycode, description, prefab, bonus name, icon and flags, plus two
 * events that apply and remove its effect for a player number. It mirrors PassiveBonus, and
 * SetTrinket must run before ActivateTrinket or RemoveTrinket. Unlike the dye, passive and weapon
 * classes, its ResetData marks it unlocked.
 */
using UnityEngine;
using PlayerData;

namespace PlayerItems
{
    [System.Serializable]
    public class TrinketBonus
    {
        [SerializeField]
        private string _Keycode = string.Empty;
        [SerializeField]
        private string _Description = string.Empty;
        [SerializeField]
        private GameObject _Prefab;
        [SerializeField]
        private string _Bonus;
        [SerializeField]
        private Sprite _Icon;
        [SerializeField]
        private bool _AllowInBuild;
        [SerializeField]
        private bool _IsUnlocked;
        public event TrinketEffect trinketEffect;
        public event RemoveTrinketEffect removeTrinketEffect;

        public string Keycode {
            get { return _Keycode; }
            set { _Keycode = value; }
        }
        public string Description {
            get { return _Description; }
            set { _Description = value; }
        }
        public GameObject Prefab {
            get { return _Prefab; }
            set { _Prefab = value; }
        }
        public string Bonus{
            get { return _Bonus; }
            set { _Bonus = value; }
        }
        public Sprite Icon
        {
            get { return _Icon; }
            set { _Icon = value; }
        }
        public bool AllowInBuild {
            get { return _AllowInBuild; }
            set { _AllowInBuild = value; }
        }
        public bool IsUnlocked {
            get { return _IsUnlocked; }
            set { _IsUnlocked = value; }
        }

        /// <summary>
        /// Resetting unlocks the trinket. The other item classes' ResetData clear or restore their
        /// unlock flags instead.
        /// </summary>
        public void ResetData()
        {
            IsUnlocked = true;
        }


        /// <summary>
        /// Replacing both events with the empty ClearDelegate drops any earlier handlers and keeps
        /// Invoke safe from null. PlayerTrinkets.SetTrinketEffect then receives this trinket.
        /// </summary>
        public void SetTrinket()
        {
            trinketEffect = ClearDelegate;
            removeTrinketEffect = ClearDelegate;
            PlayerTrinkets.SetTrinketEffect(this);
        }

        private void ClearDelegate(int playerNum)
        {
        }

        /// <summary>
        /// Throws if SetTrinket has not run, because the event is still null.
        /// </summary>
        public void ActivateTrinket(int playerNum)
        {
            trinketEffect.Invoke(playerNum);
        }

        public void RemoveTrinket(int playerNum)
        {
            removeTrinketEffect.Invoke(playerNum);
        }

        public delegate void TrinketEffect(int playerNum);
        public delegate void RemoveTrinketEffect(int playerNum);

        public TrinketBonus() { }

        /// <summary>
        /// Copies the trinket's keycode, description, prefab, icon, build flag and bonus name.
        /// IsUnlocked is not copied and starts false until ResetData sets it.
        /// </summary>
        public TrinketBonus(TrinketNode node) {
            Keycode = node._Trinket.Keycode;
            Description = node._Trinket.Description;
            Prefab = node._Trinket.Prefab;
            Icon = node._Trinket.Icon;
            AllowInBuild = node._Trinket.AllowInBuild;
            Bonus = node._Trinket.Bonus;
        }
    }
}
