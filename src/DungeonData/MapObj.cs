using UnityEngine;

namespace DungeonData
{
	// A piece of the overlay map in the floor's art: it hands itself to the floor, which merges the pieces of each room and hallway.
	public class MapObj : MonoBehaviour
	{
		public enum MapObjType
		{
			RoomGround,
			RoomWall,
			CorridorGround,
			CorridorWall
		}

		public MapObjType _Type;

		void Awake()
		{
			if (LocalDungeonData.instance)
				LocalDungeonData.instance.AddOverlayMapObject(gameObject, _Type);
		}
	}
}
