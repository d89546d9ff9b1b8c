/*
 * Turns each score event from GameState into combo points and shows them. ChangeComboCounter
 * counts hits that arrive within comboCooldown seconds of the previous one and adds the base score
 * times that count to GameState.Scores. It then refreshes the total with a green flash and shows
 * the combo count, which FadeInComboInfo fades and then hides. The handler is subscribed in Start
 * and removed in OnDestroy.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class GUIComboCounter : MonoBehaviour
    {
        [SerializeField]
        private Text totalScores;
        [SerializeField]
        private Text comboTextStatic;
        [SerializeField]
        private float comboCooldown;
        [SerializeField]
        private Text comboText;
        [SerializeField]
        private GameObject comboHitGameobject;
        [SerializeField]
        private Image comboHitImage;

        private float lastTimeBotDied;
        private int comboCount;
        private bool newScoreAdding;

        public int ComboCount
        {
            get
            {
                return comboCount;
            }
        }

        private Color totalScoresStartColor;

        private void Start()
        {
            newScoreAdding = false;
            comboCount = 0;
            totalScoresStartColor = totalScores.color;
            ChangeScores();

            comboText.text = string.Empty;
            comboHitGameobject.SetActive(false);
            lastTimeBotDied = Time.time;

            GameState.instance.ScoresChanged += ChangeComboCounter;
        }

        private void ChangeScores()
        {
            totalScores.text = GameState.instance.Scores.ToString();

            // Flashes to green over 0.4 seconds, then back to the starting colour over 0.2
            // seconds.
            totalScores.DOColor(Color.green, 0.4f).OnComplete(() =>
            {
                totalScores.DOColor(totalScoresStartColor, 0.2f);
            });
        }


        private void OnDestroy()
        {
            GameState.instance.ScoresChanged -= ChangeComboCounter;
        }

        private void ChangeComboCounter(int scores)
        {
            newScoreAdding = true;
            var secondsPassed = Time.time - lastTimeBotDied;

            lastTimeBotDied = Time.time;
            // Example with comboCooldown 2 and base score 3: a first event long after the last
            // gives combo 1 and 3 points. One a second later gives combo 2 and 6 points, and the
            // next, three seconds later, resets to 1 and 3 points.
            if (secondsPassed > comboCooldown)
            {
                comboCount = 1;
            }
            else
            {
                comboCount++;
            }

            GameState.instance.Scores += comboCount * scores;
            ChangeScores();
            comboHitGameobject.SetActive(true);
            comboText.text = comboCount.ToString();

            // Stopping the running coroutine restarts the fade from full opacity on each score.
            StopAllCoroutines();
            StartCoroutine(FadeInComboInfo());
        }

        private IEnumerator FadeInComboInfo()
        {
            newScoreAdding = false;
            comboHitImage.color = new Color(comboHitImage.color.r, comboHitImage.color.g, comboHitImage.color.b, 1f);
            comboText.color = new Color(comboText.color.r, comboText.color.g, comboText.color.b, 1f);
            comboTextStatic.color = new Color(comboTextStatic.color.r, comboTextStatic.color.g, comboTextStatic.color.b, 1f);
            var timeForStep = 0.05f;
            var wfs = new WaitForSeconds(timeForStep);

            float step = 0f;
            // Alpha drops 0.05 every 0.05 seconds, so the texts and image reach zero after about
            // one second, while the loop runs for comboCooldown seconds before the object is
            // hidden.
            while (step < comboCooldown)
            {
                comboHitImage.color = new Color(comboHitImage.color.r, comboHitImage.color.g, comboHitImage.color.b, 1f - step);
                comboText.color = new Color(comboText.color.r, comboText.color.g, comboText.color.b, 1f - step);
                comboTextStatic.color = new Color(comboTextStatic.color.r, comboTextStatic.color.g, comboTextStatic.color.b, 1f - step);
                if (newScoreAdding)
                {
                    break;
                }

                yield return wfs;
                step += timeForStep;
            }

            comboHitGameobject.SetActive(false);

        }
    }
}
