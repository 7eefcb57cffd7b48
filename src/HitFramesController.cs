/*
 * Briefly slows the game on hits by lowering Time.timeScale for a real-time duration, then
 * restores it. PauseHit is rate-limited, and KillingBlow replaces a running slowdown with a longer
 * one.
 */
using UnityEngine;
using System.Collections;
using UI;

public class HitFramesController : MonoBehaviour {

    public float pauseTime;
    public float pauseTimeScale;
    public float pauseTimeThreshold;
    public float pauseHitDeathTime;

    private float timeSinceLastHit = 0.0f;

    private static HitFramesController _system;
    public static HitFramesController Get {
        get {
            if (_system == null) {
                _system = FindObjectOfType<HitFramesController>();
            }
            return _system;
        }
    }

    private IEnumerator hitFrame;

	void Update () {
	}

    public void PauseHit() {
        // Accepts a hit only once pauseTime plus pauseTimeThreshold has passed since the last
        // accepted hit. With 0.1 and 0.2, a hit at 10.0 s blocks further hits until after 10.3 s.
        if (Time.realtimeSinceStartup > timeSinceLastHit + pauseTime + pauseTimeThreshold) {

            hitFrame = HitFrame(pauseTime);
            StartCoroutine(hitFrame);

            timeSinceLastHit = Time.realtimeSinceStartup;
        }
    }

    public void KillingBlow() {
        // Acts only if PauseHit has started a slowdown before. timeScale is reset to 1 first, so
        // the new slowdown later restores 1 rather than the reduced scale.
        if (hitFrame != null) {
            StopCoroutine(hitFrame);
            Time.timeScale = 1.0f;

            hitFrame = HitFrame(pauseHitDeathTime);
            StartCoroutine(hitFrame);
        }
    }

    private IEnumerator HitFrame(float delay) {
        float oldScale = Time.timeScale;

        if (oldScale == 0.0f) {
            yield break;
        }

        Time.timeScale = pauseTimeScale;

        // Real time is measured here because game time is slowed by the scale just set.
        float startTime = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < startTime + delay) {
            yield return null;
        }
       
        if (UI_Manager.instance.currentState != UI_Manager.UIState.Paused)
            Time.timeScale = oldScale;
    }
}
