/*
 * Sets the title card's text for the current case, then fades the card in, holds it and fades it
 * out in one coroutine. Each call stops any fade still running and starts again from the current
 * alpha, so a second title shown mid-fade continues without a jump. Awake hides the card at start.
 */
using System.Collections;
using PlayerData;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UI.Specific
{
    // The title card shown on arrival: the boss's name as its fight begins, otherwise the place (the hub, or the track and difficulty).
    public class TitleUIManager : MonoBehaviour
    {
        public CanvasGroup TitleCanvas;
        public Text TitleText;
        public Text SubtitleText;
        public string HubTitle = "Hub";
        public float fadeTime = 0.5f;
        public float showTime = 2f;

        IEnumerator showing;

        void Awake()
        {
            TitleCanvas.alpha = 0;
        }

        public void ShowTitle(bool boss)
        {
            if (boss)
            {
                // The current boss's name is the last one in bossNamesThisRun, and an empty list
                // gives an empty title.
                int count = PlayerDataManager.bossNamesThisRun.Count;
                TitleText.text = count > 0 ? PlayerDataManager.bossNamesThisRun[count - 1] : string.Empty;
                SubtitleText.text = string.Empty;
            }
            else if (SceneManager.GetActiveScene().buildIndex == 0)
            {
                // Build index 0 is treated as the hub scene.
                TitleText.text = HubTitle;
                SubtitleText.text = string.Empty;
            }
            else
            {
                // Anywhere other than a boss fight or the hub, the card shows the track as the
                // title and the difficulty as the subtitle.
                TitleText.text = PlayerDataManager._CurrentTrack.ToString();
                SubtitleText.text = PlayerDataManager._CurrentDifficulty.ToString();
            }

            // The old coroutine is stopped first, otherwise two coroutines would change alpha in
            // the same frame.
            if (showing != null)
            {
                StopCoroutine(showing);
            }
            showing = Show();
            StartCoroutine(showing);
        }

        IEnumerator Show()
        {
            while (TitleCanvas.alpha < 1)
            {
                // Alpha rises by deltaTime/fadeTime each frame. With fadeTime 0.5, a fade from 0
                // takes about 0.5 s, and from 0.4 about 0.3 s.
                TitleCanvas.alpha += Time.deltaTime / fadeTime;
                yield return null;
            }

            yield return new WaitForSeconds(showTime);

            while (TitleCanvas.alpha > 0)
            {
                TitleCanvas.alpha -= Time.deltaTime / fadeTime;
                yield return null;
            }
            // Clearing the field marks that no fade is running.
            showing = null;
        }
    }
}
