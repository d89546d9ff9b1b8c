using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    /// <summary>
    /// Shows a message on the Text of its object, then fades it out. It runs on unscaled time, so
    /// it works while the game is paused.
    /// </summary>
    public class GUITextFadeOut : MonoBehaviour
    {
        [SerializeField]
        private float showTime = 2f;
        [SerializeField]
        private float fadeTime = 1f;

        private Text label;

        // Looked up on first use, since Reset may be called before this object was ever active.
        private Text Label
        {
            get
            {
                if (label == null)
                {
                    label = GetComponent<Text>();
                }
                return label;
            }
        }

        public void WriteRealtime(string text)
        {
            StopAllCoroutines();
            Label.text = text;
            Label.enabled = true;
            StartCoroutine(FadeOut());
        }

        /// <summary>
        /// Hides the message at once.
        /// </summary>
        public void Reset()
        {
            StopAllCoroutines();
            Label.enabled = false;
        }

        private IEnumerator FadeOut()
        {
            for (float t = 0f; t < showTime + fadeTime; t += Time.unscaledDeltaTime)
            {
                SetAlpha(t < showTime ? 1f : 1f - (t - showTime) / fadeTime);
                yield return null;
            }
            Label.enabled = false;
        }

        private void SetAlpha(float alpha)
        {
            Color color = Label.color;
            color.a = alpha;
            Label.color = color;
        }
    }
}
