using UnityEngine;

namespace DungeonData
{
	// A room layout's spots: where its treasure chest goes.
	public class Layout : MonoBehaviour
	{
		public GameObject chestSpawn;
	}
}
