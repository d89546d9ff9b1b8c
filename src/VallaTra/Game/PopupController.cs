using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    /// <summary>
    /// Shows short floating texts in the world (damage, XP, "+1"). Each text rises from where it
    /// was put and is hidden after its time; hidden texts are reused.
    /// </summary>
    public class PopupController : MonoBehaviour
    {
        [SerializeField]
        private Color xpColor = new Color(1f, 0.85f, 0f, 1f);
        [SerializeField]
        private float riseSpeed = 1f;

        private readonly List<Text> labels = new List<Text>();

        /// <summary>
        /// x shifts the text sideways along the world x axis.
        /// </summary>
        public void Show(Vector3 position, string text, Color color, float time, float x = 0f)
        {
            Text label = GetFreeLabel();
            label.transform.position = position + Vector3.right * x;
            label.text = text;
            label.color = color;
            label.gameObject.SetActive(true);
            StartCoroutine(Float(label, time));
        }

        public void ShowXp(Vector3 position, string text, float time, float x = 0f)
        {
            Show(position, "+" + text + " XP", xpColor, time, x);
        }

        private Text GetFreeLabel()
        {
            foreach (Text label in labels)
            {
                if (!label.gameObject.activeSelf)
                {
                    return label;
                }
            }
            var go = new GameObject("Popup");
            go.transform.SetParent(transform);
            Text newLabel = go.AddComponent<Text>();
            labels.Add(newLabel);
            return newLabel;
        }

        private IEnumerator Float(Text label, float time)
        {
            for (float t = 0f; t < time; t += Time.deltaTime)
            {
                yield return null;
                label.transform.position += Vector3.up * (riseSpeed * Time.deltaTime);
            }
            label.gameObject.SetActive(false);
        }
    }
}
