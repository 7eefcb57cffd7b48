using PlayerData;
using UnityEngine;

namespace UI.Specific
{
    // The loading screen's map: the current track's map, with the spinner on the place being loaded
    // (the hub, the final boss, or the dungeon of the current difficulty).
    public class LoadingUI : MonoBehaviour
    {
        [Tooltip("One per track: Forest, Coastal, Mountain")]
        public GameObject[] TrackMaps;
        public Transform Spinner;
        public Transform HubLocation;
        public Transform FinalLocation;
        [Tooltip("One per difficulty, from Easy")]
        public Transform[] DungeonLocations;

        public void SetMap()
        {
            for (int i = 0; i < TrackMaps.Length; i++)
            {
                if (TrackMaps[i] != null)
                {
                    // Only the current track's map stays active. Null entries are skipped, and a
                    // track past the array's end shows no map.
                    TrackMaps[i].SetActive(i == (int)PlayerDataManager._CurrentTrack);
                }
            }
        }

        public void SetSpinnerLocation(bool hub, bool final)
        {
            Transform target;
            if (hub)
            {
                target = HubLocation;
            }
            else if (final)
            {
                target = FinalLocation;
            }
            else
            {
                // A difficulty past the last location uses the last one. With no locations, the
                // spinner stays where it is.
                target = DungeonLocations.Length > 0 ? DungeonLocations[Mathf.Min((int)PlayerDataManager._CurrentDifficulty, DungeonLocations.Length - 1)] : null;
            }

            if (target != null)
            {
                Spinner.position = target.position;
            }
        }
    }
}
