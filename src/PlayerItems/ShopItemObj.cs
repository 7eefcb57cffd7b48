/*
 * Drives the "Selected" bool on the first Animator found on this object or its children, so a shop
 * item can show a highlighted state. SelectItem and DeselectItem both look the Animator up again
 * if the one cached in Awake is missing.
 */
using UnityEngine;
using UI;
using LannoDor;

namespace PlayerItems
{
    public class ShopItemObj : MonoBehaviour
    {
        [HideInInspector]
        public Animator selectedAnim;
        [Header("Item Specifics")]
        public PlayerItem _Item;
        public GameObject focalPoint;
        public Transform zoomLocation;

        void Awake()
        {
            selectedAnim = GetComponentInChildren<Animator>();
        }

        void Start()
        {
        }

        public void SelectItem()
        {
            if(selectedAnim == null)
            {
                selectedAnim = GetComponentInChildren<Animator>();
            }
            selectedAnim.SetBool("Selected", true);
        }

        public void DeselectItem(bool active)
        {
            if (selectedAnim == null)
            {
                selectedAnim = GetComponentInChildren<Animator>();
            }
            // Returns without touching any animation when no Animator exists anywhere under the
            // object.
            if (!selectedAnim)
            {
                return;
            }
            selectedAnim.SetBool("Selected", false);
        }
    }
}
