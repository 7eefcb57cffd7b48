/*
 * On Start, spawns a loot item box at the chest spawn point of this room's Layout.
 */
using UnityEngine;
using DungeonData;
using Loot;

public class Room_Treasure : MonoBehaviour {

	void Start () {
        LootManager.SpawnItemBox(GetComponent<Layout>().chestSpawn.transform.position, false);
    }
}
