// Stand-in for X-WeaponTrail (Xft, sword-trail asset): activation and the smooth fade-out that ends in Deactivate; no mesh is drawn.
using UnityEngine;

namespace Xft
{
    public class XWeaponTrail : MonoBehaviour
    {
        float fadeTime, fadeElapsed;
        bool fading;

        public void Activate()
        {
            Reinit();
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            fading = false;
            gameObject.SetActive(false);
        }

        public void StopSmoothly(float fadeTime)
        {
            fading = true;
            this.fadeTime = fadeTime;
            fadeElapsed = 0f;
        }

        // Resets the trail (used after the owner is moved, e.g. through a portal).
        public void Reinit()
        {
            fading = false;
            fadeElapsed = 0f;
        }

        void Update()
        {
            if (!fading) return;
            fadeElapsed += Time.deltaTime;
            if (fadeElapsed >= fadeTime) Deactivate();
        }
    }
}
