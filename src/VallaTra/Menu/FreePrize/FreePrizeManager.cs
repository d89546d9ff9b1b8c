/*
 * Runs an hourly free coin prize. A coroutine compares the current time, once a second, with the
 * last claim time saved in PlayerPrefs. It fills the icon and background by the elapsed share of
 * the hour, shows the time left and enables the claim button once an hour has passed. Claiming
 * saves the current time, adds a random amount of coins and shows the reward panel.
 */
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Utils;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.FreePrize
{
    public class FreePrizeManager : MonoBehaviour
    {
        [Space]
        public Image imageBackground;
        public Image freePrizeIcon;
        public Text timeRewardText;
        public GameObject rewardObject;
        public Button getRewardButton;
        public Text prizeText;
        public Button closePrizeMenuButton;

        public int minPrize = 20;
        public int maxPrize = 60;

        const int REWARD_TIME_SECONDS = 3600;

        /// <summary>
        /// Stored as the DateTime's text form and parsed back on each read.
        /// </summary>
        DateTime LastReward
        {
            set
            {
                PlayerPrefs.SetString("freePrize", value.ToString());
            }
            get
            {
                // With no saved value the fallback is one hour ago, so the first prize is ready.
                return DateTime.Parse(PlayerPrefs.GetString("freePrize", DateTime.Now.Subtract(TimeSpan.FromHours(1)).ToString()));
            }
        }

        void Start()
        {
            getRewardButton.onClick.AddListener(() =>
            {
                ShowPrize();
            });

            closePrizeMenuButton.onClick.AddListener(() =>
            {
                rewardObject.SetActive(false);
            });

            StartCoroutine(StartTimer());
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }

        IEnumerator StartTimer()
        {
            var wfs = new WaitForSeconds(1);
            while (true)
            {
                var secondsPassed = (DateTime.Now - LastReward).TotalSeconds;
                // A saved time later than now, as after the device clock moves back, is reset to
                // now so the wait starts over.
                if (secondsPassed < 0)
                {
                    LastReward = DateTime.Now;
                }
                else
                {
                    // Clamped so the fill stops at 1 and the time left at zero. For example, 1800
                    // seconds gives a fill of 0.5 and 30 minutes left, and anything past 3600
                    // gives a full fill.
                    if (secondsPassed > REWARD_TIME_SECONDS)
                    {
                        secondsPassed = REWARD_TIME_SECONDS;
                    }
                    var gameTime = new GameTime(REWARD_TIME_SECONDS - (float)secondsPassed);
                    string textGameTime;
                    // An empty label is shown once no time is left.
                    if (gameTime.Minutes == 0 && gameTime.Seconds == 0)
                    {
                        textGameTime = string.Empty;
                    }
                    else
                    {
                        textGameTime = gameTime.ToString();
                    }
                    SetGUI((float) secondsPassed / REWARD_TIME_SECONDS, textGameTime);
                }

                // After a reset for a negative time the value is still negative, so the button
                // stays off for that tick.
                getRewardButton.interactable = secondsPassed >= REWARD_TIME_SECONDS;
                yield return wfs;
            }
        }

        private void SetGUI(float part, string textTime)
        {
            imageBackground.fillAmount = part;
            freePrizeIcon.fillAmount = part;
            timeRewardText.text = textTime;
        }

        private void ShowPrize()
        {
            rewardObject.SetActive(true);
            LastReward = DateTime.Now;
            // Closed at once, so a second tap before the next timer tick pays nothing.
            getRewardButton.interactable = false;
            // Unity's integer Random.Range excludes the maximum, so with 20 and 60 the prize is 20
            // to 59.
            var prize = UnityEngine.Random.Range(minPrize, maxPrize);
            Singleton<GameData>.Instance.moneyData.Money += prize;
            prizeText.text = prize.ToString();
        }
    }
}
