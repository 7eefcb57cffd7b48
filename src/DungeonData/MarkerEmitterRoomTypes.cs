/*
 * Emits one marker per room of a handled type at the room's stored world center, tagged with its
 * grid cell center and cell id. Treasure, Boss, Enemy, Abberant, Shrine and Shop rooms each use
 * their own configured marker name. Rooms of any other type emit nothing. The grid config is read
 * but not used to place these markers.
 */
using UnityEngine;
using DungeonArchitect;
using DungeonArchitect.Builders.Grid;

namespace DungeonData
{
	public class MarkerEmitterRoomTypes : DungeonMarkerEmitter {
		
		private GridDungeonModel gridModel;
		private GridDungeonConfig config;
		private LocalDungeonData dungeonData;

		public string MarkerName_Treasure;
		public string MarkerName_Boss;
		public string MarkerName_RoomLayout;
		public string MarkerName_Abberant;
		public string MarkerName_Shrine;
		/// <summary>
		/// Only the shop name has a default in code; the other names come from serialized values.
		/// </summary>
		public string MarkerName_Shop = "ShopRoom";
		
		public override void EmitMarkers(DungeonBuilder builder)
		{
			dungeonData = GetComponent<LocalDungeonData> ();
			gridModel = builder.Model as GridDungeonModel;
			config = gridModel.Config;
			for (int i = 0; i < dungeonData._Rooms.Count; i++) {
				if (dungeonData._Rooms[i]._Type == RoomTypes.Treasure) {
					Cell cell = dungeonData._Rooms[i]._Cell;
					IntVector cellCorners = cell.Center;
					// Position comes from Room.Center rather than the scaled grid center, and the
					// cell id is passed where the corner emitter passes -1.
					Vector3 pos = dungeonData._Rooms[i].Center;
					Matrix4x4 markerXform = Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one);
					builder.EmitMarker(MarkerName_Treasure, markerXform, cellCorners, cell.Id);
				}
				else if (dungeonData._Rooms[i]._Type == RoomTypes.Boss) {
					Cell cell = dungeonData._Rooms[i]._Cell;
					IntVector cellCorners = cell.Center;
					Vector3 pos = dungeonData._Rooms[i].Center;
					Matrix4x4 markerXform = Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one);
					builder.EmitMarker(MarkerName_Boss, markerXform, cellCorners, cell.Id);
				}
				else if (dungeonData._Rooms[i]._Type == RoomTypes.Enemy) {
					Cell cell = dungeonData._Rooms[i]._Cell;
					IntVector cellCorners = cell.Center;
					Vector3 pos = dungeonData._Rooms[i].Center;
					Matrix4x4 markerXform = Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one);
					builder.EmitMarker(MarkerName_RoomLayout, markerXform, cellCorners, cell.Id);
				}
				else if (dungeonData._Rooms[i]._Type == RoomTypes.Abberant) {
					Cell cell = dungeonData._Rooms[i]._Cell;
					IntVector cellCorners = cell.Center;
					Vector3 pos = dungeonData._Rooms[i].Center;
					Matrix4x4 markerXform = Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one);
					builder.EmitMarker(MarkerName_Abberant, markerXform, cellCorners, cell.Id);
				}
				else if (dungeonData._Rooms[i]._Type == RoomTypes.Shrine) {
					Cell cell = dungeonData._Rooms[i]._Cell;
					IntVector cellCorners = cell.Center;
					Vector3 pos = dungeonData._Rooms[i].Center;
					Matrix4x4 markerXform = Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one);
					builder.EmitMarker(MarkerName_Shrine, markerXform, cellCorners, cell.Id);
				}
				else if (dungeonData._Rooms[i]._Type == RoomTypes.Shop) {
					Cell cell = dungeonData._Rooms[i]._Cell;
					IntVector cellCorners = cell.Center;
					Vector3 pos = dungeonData._Rooms[i].Center;
					Matrix4x4 markerXform = Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one);
					builder.EmitMarker(MarkerName_Shop, markerXform, cellCorners, cell.Id);
				}
			}
		}
	}
}
