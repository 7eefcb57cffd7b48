using UnityEngine;
using DungeonArchitect.Graphs;
using System.Collections.Generic;

namespace DungeonData
{
	[CreateAssetMenu (fileName = "DungeonTrackData", menuName = "DungeonTrackData", order = 3)]
	public class DungeonTrackData : ScriptableObject {

		//List of graphs representing dungeon themes
		public List<Graph> Themes;
		//List of graphs representing dungeon layouts
		public List<Graph> LayoutThemes;
		//The number of cells for ALL levels in a dungeon
		public List<int> CellNums; 
		//The room limit for ALL levels in a dungeon
		public List<Vector2> RoomLimits; 
		//The number of treasure rooms for ALL levels in a dungeon
		public List<int> TreasureNums; 
		//The number of aberrant rooms for ALL levels in a dungeon
		public List<int> AbberantNums; 
		//The number of shrine rooms for ALL levels in a dungeon
		public List<int> ShrineNums; 
		//The number of bonus treasure rooms for ALL levels in a dungeon
		public List<int> BonusTreasureNums; 
		//The number of bonus aberrant rooms for ALL levels in a dungeon
		public List<int> BonusAbberantNums; 
		//The number of bonus shrine rooms for ALL levels in a dungeon
		public List<int> BonusShrineNums; 
	}
}
