/*
 * Drives the in-level HUD: coin and food counts with a green flash on each change, health and
 * energy fill bars, an XP bar and a level countdown. Values are pulled from GameData, the Player
 * and the player's skill stats whenever their change events fire. StartTimer runs the countdown,
 * which ends by calling GameState.TimeIsUp. A health change that leaves health at zero or below
 * calls GameState.CharDied.
 */
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Menu.FreePrize;
using VallaTra.Skills;
using VallaTra.Utils;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class HUDController : MonoBehaviour
    {
        [SerializeField]
        private RectTransform xpBottomImageRectTransform;
        [SerializeField]
        private Text levelStateText;
        [SerializeField]
        private Text levelTimerText;
        [SerializeField]
        private Text foodText;
        [SerializeField]
        private Text coinsText;
        [SerializeField]
        private Image healthImage;
        [SerializeField]
        private Image energyImage;
        [SerializeField]
        private Player player;

        private Level level;
        private SkillData.CharacterSkills playerSkill;
        private Color foodTextColor;
        private Color coinsTextColor;

        /// <summary>
        /// Fetched from skill data on first use and cached, so later reads and the XpChanged
        /// unsubscribe use the same object.
        /// </summary>
        public SkillData.CharacterSkills PlayerSkills
        {
            get
            {
                if (playerSkill != null)
                {
                    return playerSkill;
                }

                playerSkill = Singleton<GameData>.Instance.skillData.GetPlayerStats();
                return playerSkill;
            }
        }


        private void Awake()
        {
            // The colours each green flash returns to, read before any tween has run.
            foodTextColor = foodText.color;
            coinsTextColor = coinsText.color;
        }

        private void Start()
        {
            ChangeCoinsText();
            ChangeFoodText();

            ChangeHealthBar();
            levelTimerText.gameObject.SetActive(false);

            ChangeXpBar();
        }

        private void ChangeXpBar()
        {
            // The bar's right anchor is the share of XP gained toward the next level, so 30 of 120
            // XP sets it to 0.25, a quarter of the parent's width. The float cast keeps the
            // division fractional.
            xpBottomImageRectTransform.anchorMax = new Vector2((float)PlayerSkills.CurrentXp / PlayerSkills.NeedXpForLevelUp, 1);
        }

        private void Instance_LevelScoresChanged(int obj)
        {
            ChangeLevelTextState();
        }

        private void ChangeLevelTextState()
        {
        }

        private void ChangeLevelTextState(string nameKilledBot)
        {
        }

        private IEnumerator RefreshOnNextFrame()
        {
            yield return null;
            levelStateText.text = level.GetLevelInfo();
        }

        private void OnEnable()
        {
            // Every handler subscribes on enable and is removed in OnDisable, so a re-enabled HUD
            // follows all of them again.
            Singleton<GameData>.Instance.moneyData.MoneyChanged += ChangeCoinsText;

            Singleton<GameData>.Instance.moneyData.FoodChanged += ChangeFoodText;

            player.HealthChanged += ChangeHealthBar;
            player.EnergyChanged += ChangeEnergyBar;

            GameState.instance.BotKill += ChangeLevelTextState;
            GameState.instance.LevelScoresChanged += Instance_LevelScoresChanged;

            PlayerSkills.XpChanged += ChangeXpBar;
        }

        private void ChangeFoodText()
        {
            foodText.text = Singleton<GameData>.Instance.moneyData.Food.ToString();
            foodText.DOColor(Color.green, 0.3f).OnComplete(() =>
            {
                foodText.DOColor(foodTextColor, 0.3f);
            });
        }

        internal void StartTimer(float time)
        {
            StartCoroutine(CountDown(time));
        }

        /// <summary>
        /// Waits one frame before showing the timer, then lowers the value by one each second and
        /// shows it again. Starting at 3 it goes 3, 2, 1, 0 and then calls TimeIsUp; starting at
        /// 2.5 it goes 2.5, 1.5, 0.5, -0.5.
        /// </summary>
        IEnumerator CountDown(float time)
        {
            var wfs = new WaitForSeconds(1);
            yield return null;
            levelTimerText.gameObject.SetActive(true);
            levelTimerText.text = new GameTime(time).ToString();
            while (time > 0)
            {
                yield return wfs;
                time--;
                levelTimerText.text = new GameTime(time).ToString();
            }

            GameState.instance.TimeIsUp();
        }

        private void OnDisable()
        {
            Singleton<GameData>.Instance.moneyData.MoneyChanged -= ChangeCoinsText;

            Singleton<GameData>.Instance.moneyData.FoodChanged -= ChangeFoodText;
            player.HealthChanged -= ChangeHealthBar;
            player.EnergyChanged -= ChangeEnergyBar;

            // Also stops the countdown, so if the HUD is disabled before the countdown ends,
            // TimeIsUp is not called from here.
            StopAllCoroutines();

            PlayerSkills.XpChanged -= ChangeXpBar;

            GameState.instance.BotKill -= ChangeLevelTextState;

            GameState.instance.LevelScoresChanged -= Instance_LevelScoresChanged;
        }

        private void ChangeEnergyBar()
        {
            energyImage.fillAmount = player.Energy / player.MaxEnergy;
        }

        private void ChangeHealthBar()
        {
            // Checked on every health change, so each change that leaves health at or below zero
            // calls CharDied again.
            if (player.Health <= 0)
            {
                GameState.instance.CharDied();
            }
            // The fill is health over max health; for example, 25 of 100 fills a quarter of the
            // image.
            healthImage.fillAmount = player.Health / player.MaxHealth;
        }

        private void ChangeCoinsText()
        {
            coinsText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
            coinsText.DOColor(Color.green, 0.3f).OnComplete(() =>
            {
                coinsText.DOColor(coinsTextColor, 0.3f);
            });
        }
    }
}
