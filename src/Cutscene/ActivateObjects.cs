using UnityEngine;

namespace Cutscene
{
    // The objects a cutscene event turns on and off (rooms shown or hidden as the players move between the hub's places).
    [System.Serializable]
    public class ActivateObjects
    {
        public GameObject[] objToActivate;
        public GameObject[] objToDeactivate;

        public void Apply()
        {
            if (objToActivate != null)
            {
                for (int i = 0; i < objToActivate.Length; i++)
                {
                    objToActivate[i].SetActive(true);
                }
            }

            if (objToDeactivate != null)
            {
                for (int i = 0; i < objToDeactivate.Length; i++)
                {
                    objToDeactivate[i].SetActive(false);
                }
            }
        }
    }
}
