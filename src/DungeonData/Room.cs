/*
 * Serializable record of one room: its grid cell and type, its world placement, its progress
 * state, and the door, enemy and map objects attached to it. The marker emitters read its _Type,
 * _Cell and Center.
 */
using System.Collections.Generic;
using UnityEngine;
using DungeonArchitect.Builders.Grid;
using Enemies;

namespace DungeonData
{
	[System.Serializable]
	public class Room
	{
		public RoomTypes _Type;
		public Cell _Cell;
		public Vector3 Center;
		public Vector3 Size;

		public bool isCleared;

		public int _RoomNum;

		public List<GameObject> _Doors = new List<GameObject>();
		public List<EnemyObj> _Enemies = new List<EnemyObj>();
		
		public GameObject _MapGround;
		public GameObject _MapWall;
		public List<GameObject> _MapGroundPieces = new List<GameObject>();
		public List<GameObject> _MapWallPieces = new List<GameObject>();
		public List<GameObject> _NearbyMap = new List<GameObject>();
	}
}
