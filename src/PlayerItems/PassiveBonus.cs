/*
 * Serializable rune-style passive. It carries a keycode, description, passive name, icon and
 * flags, plus two events that apply and remove its effect for a player number. SetPassive must run
 * before ActivatePassive or RemovePassive.
 */
using UnityEngine;
using PlayerData;

namespace PlayerItems
{
    [System.Serializable]
    public class PassiveBonus
    {
        [SerializeField]
        private string _Keycode = string.Empty;
        [SerializeField]
        private string _Description = string.Empty;
        [SerializeField]
        private string _Passive;
        [SerializeField]
        private Sprite _Icon;
        [SerializeField]
        private bool _AllowInBuild;
        [SerializeField]
        private bool _IsUnlocked;

        public event PassiveEffect passiveEffect;
        public event RemovePassiveEffect removePassiveEffect;

        public string Keycode {
            get { return _Keycode; }
            set { _Keycode = value; }
        }
        public string Description {
            get { return _Description; }
            set { _Description = value; }
        }
        public string Passive {
            get { return _Passive; }
            set { _Passive = value; }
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

        public void ResetData()
        {
            IsUnlocked = false;
        }

        /// <summary>
        /// Setting both events to the empty ClearDelegate drops any handlers added earlier and
        /// keeps them non-null. PlayerItemPassives.SetPassiveEffect then receives this bonus.
        /// </summary>
        public void SetPassive()
        {
            passiveEffect = ClearDelegate;
            removePassiveEffect = ClearDelegate;
            PlayerItemPassives.SetPassiveEffect(this);
        }

        private void ClearDelegate(int playerNum)
        {
        }

        /// <summary>
        /// Invoke throws on a null event, so calling this before SetPassive has run fails.
        /// </summary>
        public void ActivatePassive(int playerNum)
        {
            passiveEffect.Invoke(playerNum);
        }

        public void RemovePassive(int playerNum)
        {
            removePassiveEffect.Invoke(playerNum);
        }

        public delegate void PassiveEffect(int playerNum);
        public delegate void RemovePassiveEffect(int playerNum);


        public PassiveBonus() { }

        /// <summary>
        /// Copies the rune's keycode, description, icon, build flag and passive name. IsUnlocked is
        /// not copied and starts false.
        /// </summary>
        public PassiveBonus(RuneNode node) {
            Keycode = node._Rune.Keycode;
            Description = node._Rune.Description;
            Icon = node._Rune.Icon;
            AllowInBuild = node._Rune.AllowInBuild;
            Passive = node._Rune.Passive;
        }
    }
}
