/*
 * Counts up the end-of-run results. On enable it zeroes the three counts, shows the skip prompt
 * and subscribes to EndGameManager's three text update events. Each event waits its delay in a
 * coroutine, then adds one to its count and refreshes the text. HardSetText stops those pending
 * counts, writes the totals from GameData, and swaps to the continue prompt. OnDisable
 * unsubscribes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace EndGame
{
    // The end-of-run results: the victory or defeat title and the counts of enemies, loot boxes and bosses, counted up as
    // EndGameManager shows each one (its text update events), or set at once when the player skips.
    public class EndGame_UI : MonoBehaviour
    {
        public Text WinText;
        public Text EnemiesText;
        public Text LootBoxesText;
        public Text BossesText;
        public GameObject SkipPrompt;
        public GameObject ContinuePrompt;

        int enemies, boxes, bosses;

        void OnEnable()
        {
            enemies = boxes = bosses = 0;
            SetText();
            SkipPrompt.SetActive(true);
            ContinuePrompt.SetActive(false);

            EndGameManager manager = EndGameManager.instance;
            // Only the enemies event is checked; the boxes and bosses events are expected to exist
            // whenever it does.
            if (manager == null || manager.TextUpdateEventEnemies == null)
            {
                return;
            }
            manager.TextUpdateEventEnemies.AddListener(CountEnemy);
            manager.TextUpdateEventBoxes.AddListener(CountBox);
            manager.TextUpdateEventBosses.AddListener(CountBoss);
        }

        void OnDisable()
        {
            EndGameManager manager = EndGameManager.instance;
            if (manager == null || manager.TextUpdateEventEnemies == null)
            {
                return;
            }
            manager.TextUpdateEventEnemies.RemoveListener(CountEnemy);
            manager.TextUpdateEventBoxes.RemoveListener(CountBox);
            manager.TextUpdateEventBosses.RemoveListener(CountBoss);
        }

        /// <summary>
        /// The type argument is ignored. Each call adds exactly one after delay seconds, so delays
        /// of 0.5, 1 and 1.5 tick the count 1, 2, 3.
        /// </summary>
        private void CountEnemy<T>(T type, float delay)
        {
            StartCoroutine(CountAfter(delay, () => enemies++));
        }

        private void CountBox<T>(T type, float delay)
        {
            StartCoroutine(CountAfter(delay, () => boxes++));
        }

        private void CountBoss(float delay)
        {
            StartCoroutine(CountAfter(delay, () => bosses++));
        }

        /// <summary>
        /// Every pending count runs in its own coroutine, so several delays can overlap and finish
        /// in any order.
        /// </summary>
        IEnumerator CountAfter(float delay, System.Action count)
        {
            yield return new WaitForSeconds(delay);
            count();
            SetText();
        }

        public void HardSetText(GameData data)
        {
            // Stopping the pending counts first keeps them from adding on top of the final totals.
            StopAllCoroutines();

            enemies = 0;
            for (int i = 0; i < data.EnemyEndGameGroups.Count; i++)
            {
                enemies += data.EnemyEndGameGroups[i].Amount;
            }
            boxes = 0;
            for (int i = 0; i < data.LootBoxEndGameGroups.Count; i++)
            {
                boxes += data.LootBoxEndGameGroups[i].Amount;
            }
            bosses = data.BossesDefeated;

            SetText();
            SwapContinue();
        }

        public void SwapContinue()
        {
            SkipPrompt.SetActive(false);
            ContinuePrompt.SetActive(true);
        }

        void SetText()
        {
            EnemiesText.text = enemies.ToString();
            LootBoxesText.text = boxes.ToString();
            BossesText.text = bosses.ToString();
        }
    }
}
