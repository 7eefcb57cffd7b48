using UnityEngine;
using System.Collections;
using PlayerData;

// The Tombs seal, reached after a track's last floor: the players arrive at the track's spot, the track's part of the seal
// lights up, then the way out (a DistortPortal marked isTombsSealTeleporter) opens and the cutscene's bars go.
public class TombsSealEvents : MonoBehaviour
{
    public static TombsSealEvents instance { get; private set; }

    //By PlayerDataManager.TrackTypes
    public Transform[] tpSpots = new Transform[0];
    public GameObject[] sealPieces = new GameObject[0];
    public GameObject exitPortal;
    public float sealTime = 3f;

    void Awake()
    {
        instance = this;
    }

    public Transform GetTPSpot(PlayerDataManager.TrackTypes track)
    {
        return (int) track < tpSpots.Length ? tpSpots[(int) track] : transform;
    }

    public IEnumerator EnterSeal(PlayerDataManager.TrackTypes track)
    {
        if ((int) track < sealPieces.Length && sealPieces[(int) track])
            sealPieces[(int) track].SetActive(true);

        yield return new WaitForSeconds(sealTime);

        if (exitPortal)
            exitPortal.SetActive(true);
        UI.UI_Manager.instance._CutsceneBars.Hide();   // the seal's cutscene is over
    }
}
