using System;
using System.Collections.Generic;

namespace Enemies
{
	/// <summary>
	/// A group of enemies that can fill a room together.
	/// </summary>
	[Serializable]
	public class SpawnGroup
	{
		public List<EnemyObj> _EnemyList = new List<EnemyObj>();
	}
}
