/*
 * Emits a marker at each corner of every room cell and then every hallway cell listed in the
 * LocalDungeonData on the same object. Rooms use the room marker name and hallways use the hallway
 * marker name. Grid corners are scaled by the config's cell size to get world positions.
 */
using UnityEngine;
using DungeonArchitect;
using DungeonArchitect.Builders.Grid;

namespace DungeonData
{
	public class MarkerEmitterCorner : DungeonMarkerEmitter {

		private GridDungeonModel gridModel;
		private GridDungeonConfig config;
		private LocalDungeonData dungeonData;

		public string MarkerName_Room;
		public string MarkerName_Hallway;
		
		public override void EmitMarkers(DungeonBuilder builder)
		{
			dungeonData = GetComponent<LocalDungeonData> ();
			// The builder's model must be a GridDungeonModel. The as cast gives null otherwise,
			// and the config read then fails.
			gridModel = builder.Model as GridDungeonModel;
			config = gridModel.Config;
			for (int i = 0; i < dungeonData._Rooms.Count; i++) {
				Cell cell = dungeonData._Rooms[i]._Cell;
				IntVector[] cellCorners = cell.Bounds.GetCorners ();
				for (int j = 0; j < cellCorners.Length; j++) {
					// Corners are grid coordinates, so scaling by GridCellSize gives the world
					// position. The raw grid corner is still passed as the marker's grid position.
					Vector3 pos = cellCorners[j] * config.GridCellSize;
					Matrix4x4 markerXform = Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one);
					builder.EmitMarker(MarkerName_Room, markerXform, cellCorners[j], -1);
				}
			}
			for (int i = 0; i < dungeonData._Hallways.Count; i++) {
				Cell cell = dungeonData._Hallways[i]._Cell;
				IntVector[] cellCorners = cell.Bounds.GetCorners ();
				for (int j = 0; j < cellCorners.Length; j++) {
					Vector3 pos = cellCorners[j] * config.GridCellSize;
					Matrix4x4 markerXform = Matrix4x4.TRS(pos, Quaternion.identity, Vector3.one);
					builder.EmitMarker(MarkerName_Hallway, markerXform, cellCorners[j], -1);
				}
			}
		}
	}
}
