using System;
using UnityEngine;

namespace Enemies
{
	/// <summary>
	/// An entry of the master enemies list: the enemy's data, its name and its prefab.
	/// </summary>
	[Serializable]
	public class EnemyObj
	{
		public string elementName;
		public Enemy Data;
		public GameObject _Prefab;

		public EnemyObj(Enemy data)
		{
			Data = data;
		}
	}
}
