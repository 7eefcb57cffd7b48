using UnityEngine;

namespace UI.Specific
{
    // The credits: while they roll (on), the menus ignore input. A scene without credits gets an idle one on first use.
    public class CreditsManager : MonoBehaviour
    {
        private static CreditsManager _instance;

        public static CreditsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<CreditsManager>();
                }
                // If none is found in the scene, an idle one is made, so Instance never returns
                // null.
                if (_instance == null)
                {
                    _instance = new GameObject("CreditsManager").AddComponent<CreditsManager>();
                }
                return _instance;
            }
        }

        [HideInInspector]
        public bool on;

        void Awake()
        {
            // The object in the scene takes over as the instance when it wakes.
            _instance = this;
        }
    }
}
