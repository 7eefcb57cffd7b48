using UnityEngine;
using Bosses;
using PlayerData;

namespace DungeonData
{
	// The look of the dungeon scene: each track's lights and fog, the start room's lights as the players arrive, and the
	// lights of the end-game screen. The boss lair turns the floor's lights off and sets its own fog.
	public class EnvironmentManager : MonoBehaviour
	{
		[System.Serializable]
		public class TrackEnvironment
		{
			public GameObject lights;
			public FogSettings fog = new FogSettings();
			public Color ambientLight = Color.gray;
		}

		public static EnvironmentManager instance { get; private set; }

		//By PlayerDataManager.TrackTypes
		public TrackEnvironment[] tracks = new TrackEnvironment[0];
		public GameObject entryLights;
		public GameObject endGameLights;

		private TrackEnvironment current;

		void Awake()
		{
			instance = this;
		}

		public void SetEnvironment(PlayerDataManager.TrackTypes track)
		{
			current = (int) track < tracks.Length ? tracks[(int) track] : null;
			for (int i = 0; i < tracks.Length; i++)
			{
				if (tracks[i].lights)
					tracks[i].lights.SetActive(tracks[i] == current);
			}
			if (current != null)
			{
				SetFog(current.fog);
				RenderSettings.ambientLight = current.ambientLight;
			}
		}

		//The players are placed in the starting room
		public void EntrySpawn()
		{
			if (entryLights && LocalDungeonData.instance)
			{
				Vector3 start = LocalDungeonData.instance.StartingRoom.Center;
				entryLights.transform.position = new Vector3(start.x, entryLights.transform.position.y, start.z);
				entryLights.SetActive(true);
			}
		}

		public void LightsOff()
		{
			for (int i = 0; i < tracks.Length; i++)
			{
				if (tracks[i].lights)
					tracks[i].lights.SetActive(false);
			}
			if (entryLights)
				entryLights.SetActive(false);
		}

		public void EndGameLights()
		{
			LightsOff();
			if (endGameLights)
				endGameLights.SetActive(true);
		}

		public void SetFog(FogSettings settings)
		{
			RenderSettings.fog = settings.fog;
			RenderSettings.fogColor = settings.fogColor;
			RenderSettings.fogMode = settings.fogMode;
			RenderSettings.fogDensity = settings.fogDensity;
			RenderSettings.fogStartDistance = settings.fogStartDistance;
			RenderSettings.fogEndDistance = settings.fogEndDistance;
		}
	}
}
