/*
 * Runs once at start: when isSteamVersion is set, it queries Steam for the DLC at index 0 and
 * marks it owned if that DLC is installed. The teleporter model is then shown if the saved player
 * flag or that ownership is true, and hidden otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using PlayerData;
using Steamworks;

public class KickstarterRoomTeleporter : MonoBehaviour
{
	public GameObject teleporterModel;
	public bool isDlcOwned;
	public bool isSteamVersion;
	public AppId_t KSDLC;
	public bool available;
	public string pchName;
	public int ccNameBufferSize;
	public GameObject testSphere;
	public GameObject testCube;

	void Start()
	{
		if (isSteamVersion)
		{
			Debug.Log("DLC Count: " + SteamApps.GetDLCCount());
			// Only the first DLC entry is queried, and the app id it writes into KSDLC is what the
			// install check below uses.
			bool isRetrieved = SteamApps.BGetDLCDataByIndex(0, out KSDLC, out available, out pchName, ccNameBufferSize);
			if (SteamApps.BIsDlcInstalled(KSDLC))
			{
				isDlcOwned = true;
				Debug.Log(KSDLC);
			}
			else
                Debug.Log(KSDLC);
		}

		if (PlayerData.PlayerDataManager.instance.Data.KickstarterRoomTeleporterIsActivated || isDlcOwned == true)
		{
			teleporterModel.SetActive(true);
		}
		else
		{
			teleporterModel.SetActive(false);
		}
	}

	void Update()
	{
			
	}
}
