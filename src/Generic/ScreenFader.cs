/*
 * Fades a full-screen UI Image in and out in the given color. Fade re-enables the image and
 * restarts the ScreenFade coroutine. The coroutine raises alpha from 0 to 1, waits fadeDelay
 * seconds, then lowers it back to 0. The image stays active, but transparent, once the fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Generic {
    public class ScreenFader : MonoBehaviour {
        [SerializeField]
        private Color fadeColor;
        [SerializeField]
        [Range(0, 3)]
        private float fadeDelay;
        /// <summary>
        /// Seconds that each half of the fade takes, because alpha moves by deltaTime divided by
        /// this value: at 2, alpha goes from 0 to 1 in about two seconds.
        /// </summary>
        [Range(10, 0)]
        [SerializeField]
        private float fadeSpeed = 1.0f;

        private static ScreenFader _instance;
        public static ScreenFader Instance
        {
            get {
                // Unity's bool conversion treats a destroyed component as null, so a stale
                // reference also triggers a new scene search.
                if (!_instance) {
                    _instance = FindObjectOfType<ScreenFader>();
                }
                return _instance;
            }
        }

        private Image fadeImage;
        private Coroutine fadeRoutine;

        private void Awake()
        {
            fadeImage = GetComponent<Image>();
        }

        public void Fade()
        {
            fadeImage.gameObject.SetActive(true);
            // Restarting from alpha 0 and stopping any running fade first keeps two coroutines
            // from writing the color at once.
            if (fadeRoutine != null) {
                StopCoroutine(fadeRoutine);
            }
            fadeRoutine = StartCoroutine(ScreenFade());
        }

        private IEnumerator ScreenFade()
        {

            for (float alpha = 0; alpha <= 1;) {
                fadeImage.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, alpha);
                yield return null;
                alpha += Time.deltaTime / fadeSpeed;
            }

            // Holds the fully faded screen before the fade back out.
            yield return new WaitForSeconds(fadeDelay);

            for (float alpha = 1; alpha >= 0;) {
                fadeImage.color = new Color(fadeColor.r, fadeColor.g, fadeColor.b, alpha);
                yield return null;
                alpha -= Time.deltaTime / fadeSpeed;
            }

            StopCoroutine(ScreenFade());
        }
    }
}
