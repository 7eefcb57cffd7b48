using System.Collections;
using Cutscene;
using UnityEngine;

namespace UI.Specific
{
    // The full-screen fade: to black (fadeOut) or back in over the duration; once done it moves the cutscene given on to its next event.
    public class CameraFade : MonoBehaviour
    {
        public CanvasGroup FadeCanvas;

        IEnumerator fading;

        public void Fade(bool fadeOut, float duration, CutsceneController cutscene = null, bool nextEvent = false)
        {
            if (fading != null)
            {
                // A fade still running is stopped so only one routine writes the alpha. The new
                // fade starts from wherever the old one left it.
                StopCoroutine(fading);
            }
            fading = FadeRoutine(fadeOut ? 1 : 0, duration, cutscene, nextEvent);
            StartCoroutine(fading);
        }

        IEnumerator FadeRoutine(float target, float duration, CutsceneController cutscene, bool nextEvent)
        {
            float start = FadeCanvas.alpha;
            float time = 0;
            while (time < duration)
            {
                FadeCanvas.alpha = Mathf.Lerp(start, target, time / duration);
                time += Time.deltaTime;
                yield return null;
            }
            FadeCanvas.alpha = target;
            fading = null;

            // A fade cut short by a newer Fade never reaches this point, so its cutscene is not
            // moved on.
            if (nextEvent && cutscene != null)
            {
                cutscene.NextEvent(0);
            }
        }
    }
}
