/*
 * Serializable data holders for hallway layout: a single hallway cell with its world center and
 * size, a group gathering several cells with per-cell pieces, and a piece tying one cell to a
 * spawned object. Hallways and groups also carry map ground and wall objects.
 */
using System.Collections.Generic;
using UnityEngine;
using DungeonArchitect.Builders.Grid;

namespace DungeonData
{
	[System.Serializable]
	public class Hallway
	{
		public Cell _Cell;
		public Vector3 Center;
		public Vector3 Size;

		public GameObject _MapGround;
		public GameObject _MapWall;
		public List<GameObject> _MapGroundPieces = new List<GameObject>();
		public List<GameObject> _MapWallPieces = new List<GameObject>();
	}

	[System.Serializable]
	public class HallwayGroup
	{
		public GameObject _MapGround;
		public GameObject _MapWall;
		/// <summary>
		/// Cells in the group; _Pieces is a separate list, and nothing here keeps the two in step.
		/// </summary>
		public List<Cell> _List = new List<Cell>();
		public List<HallwayPiece> _Pieces = new List<HallwayPiece>();
		public List<GameObject> _MapGroundPieces = new List<GameObject>();
		public List<GameObject> _MapWallPieces = new List<GameObject>();
	}

	[System.Serializable]
	public class HallwayPiece
	{
		public Cell _Cell;
		public Vector3 Center;
		public GameObject _Obj;
	}
}
