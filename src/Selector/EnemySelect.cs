/*
 * Turns the chosen entry into an arena spawn request: an object carrying EnemySelection spawns
 * that single enemy, and any other object spawns a group whose difficulty is parsed from the
 * object's name. After choosing, it leaves the selector, activating Locker and calling
 * Door.Lock(false).
 */
using UnityEngine;
using UI;
using PlayerData;
using Training;
using Enemies;

namespace Selector
{
    public class EnemySelect : ObjectSelect
    {
        
        public GameObject Locker;
        public DungeonData.DoorObj Door;

        public override void SelectObject()
        {
            if(objects[curSelection].GetComponent<EnemySelection>())
            {
                ArenaTrainingManager.instance.spawnGroup = false;
                ArenaTrainingManager.instance.EnemyToSpawn = objects[curSelection].GetComponent<EnemySelection>().EnemyData;
            }
            else
            {
                ArenaTrainingManager.instance.spawnGroup = true;
                // Enum.Parse throws if the object's name matches no DifficultyTypes member.
                ArenaTrainingManager.instance.groupDifficulty = (PlayerDataManager.DifficultyTypes)System.Enum.Parse(typeof(PlayerDataManager.DifficultyTypes), objects[curSelection].name);
            }
            PlayerLeave();
            LeaveSelect();
        }

        public override void LeaveSelect()
        {
            Locker.SetActive(true);
            Door.Lock(false);
        }
    }
}
