/*
 * Shows and hides the player's child item objects by matching keycodes, and tracks the equipped
 * one in weaponKeycode. Awake must cache the children before other calls. ChangeItem previews or
 * equips an item, CancelItemPurchase undoes a preview, and ForceItemEquip equips without hiding
 * the previous item.
 */
using UnityEngine;
using Rewired;
using PlayerItems;

namespace Armor
{
    public class PlayerArmor : MonoBehaviour
    {
        EquippableShopItem[] items;
        [HideInInspector]
        public string headKeycode = string.Empty;
        [HideInInspector]
        public string chestKeycode = string.Empty;
        [HideInInspector]
        public string legsKeycode = string.Empty;
        [HideInInspector]
        public string weaponKeycode = string.Empty;
        [HideInInspector]
        public string aKeycode = string.Empty;
        [HideInInspector]
        public string bKeycode = string.Empty;
        [HideInInspector]
        public string cKeycode = string.Empty;

        private void Awake()
        {
            // Passing true also collects inactive children, so hidden items can still be found and
            // shown later.
            items = gameObject.GetComponentsInChildren<EquippableShopItem>(true);
        }

        public void ChangeItem(PlayerItem item, bool preview)
        {
            string oldKeycode = weaponKeycode;

            // A preview hides the equipped item and shows the new one but leaves weaponKeycode
            // unchanged, so CancelItemPurchase can show the stored item again.
            if (preview)
            {
                if (!oldKeycode.Equals(string.Empty))
                {
                    KeyCodeToGameObj(oldKeycode).SetActive(false);
                }
                KeyCodeToGameObj(item.Keycode).SetActive(true);
            }
            else
            {
                if (!oldKeycode.Equals(string.Empty))
                {
                    KeyCodeToGameObj(oldKeycode).SetActive(false);
                }
                KeyCodeToGameObj(item.Keycode).SetActive(true);
                weaponKeycode = item.Keycode;
            }
        }

        public void ForceItemEquip(PlayerItem item)
        {
            KeyCodeToGameObj(item.Keycode).SetActive(true);
            weaponKeycode = item.Keycode;
        }

        public void CancelItemPurchase(PlayerItem item)
        {
            string oldKeycode = weaponKeycode;

            KeyCodeToGameObj(item.Keycode).SetActive(false);

            if (!oldKeycode.Equals(string.Empty))
            {
                KeyCodeToGameObj(oldKeycode).SetActive(true);
            }
        }

        GameObject KeyCodeToGameObj(string keycode)
        {
            // This is a linear search: the first child whose item keycode matches is returned, and
            // no match yields null.
            for(int i = 0; i < items.Length; ++i)
            {
                if (keycode.Equals(items[i]._Item.Keycode))
                {
                    return items[i].gameObject;
                }
            }
            return null;
        }
    }
}
