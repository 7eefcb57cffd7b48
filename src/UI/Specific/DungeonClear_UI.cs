/*
 * Fills the dungeon-clear screen from the run's data, then allows it to be closed after a delay.
 */
using System.Collections;
using PlayerData;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Specific
{
    // The dungeon-clear screen: the dungeon and the boss beaten, with the enemies and loot boxes of the run.
    // It can be closed (UI_Manager.allowContinueDungeonClearUI) once it has been up for continueDelay seconds.
    public class DungeonClear_UI : MonoBehaviour
    {
        public Text DungeonText;
        public Text BossText;
        public Text EnemiesText;
        public Text LootBoxesText;
        public float continueDelay = 1f;

        public void GetDungeonInfo()
        {
            GameData data = PlayerDataManager.instance.Data;

            DungeonText.text = PlayerDataManager._CurrentTrack.ToString() + " - " + PlayerDataManager._CurrentDifficulty.ToString();

            // Shows the last boss of the run; an empty list leaves the text blank.
            int bosses = PlayerDataManager.bossNamesThisRun.Count;
            BossText.text = bosses > 0 ? PlayerDataManager.bossNamesThisRun[bosses - 1] : string.Empty;

            int enemies = 0;
            // Sums the amounts of every group: groups of 3 and 5 enemies show 8.
            for (int i = 0; i < data.EnemyEndGameGroups.Count; i++)
            {
                enemies += data.EnemyEndGameGroups[i].Amount;
            }
            EnemiesText.text = enemies.ToString();

            int boxes = 0;
            for (int i = 0; i < data.LootBoxEndGameGroups.Count; i++)
            {
                boxes += data.LootBoxEndGameGroups[i].Amount;
            }
            LootBoxesText.text = boxes.ToString();

            // Closing is blocked first, and any earlier pending wait is stopped, so reopening the
            // screen always restarts the full delay.
            UI_Manager.instance.allowContinueDungeonClearUI = false;
            StopAllCoroutines();
            StartCoroutine(AllowContinue());
        }

        IEnumerator AllowContinue()
        {
            // Realtime, so the delay still passes when the time scale is zero.
            yield return new WaitForSecondsRealtime(continueDelay);
            UI_Manager.instance.allowContinueDungeonClearUI = true;
        }
    }
}
