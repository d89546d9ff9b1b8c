/*
 * Keeps a list of the eatables reported through FoodFound and FoodLost, and shows the pick-up and
 * eat buttons while at least one is listed. Both buttons act on the first listed eatable, mark it
 * eaten and drop it from the list. Picking up adds food to MoneyData, while eating adds ten health
 * and plays a sound.
 */
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Game;
using VallaTra.Menu.Upgrades;
using VallaTra.Sound;
using VallaTra.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class FoodController : MonoBehaviour
    {
        public Button pickUpFoodBtn;
        public Button eatFoodBtn;

        public Player player;
        public PlayerUpgrades playerUpgrades;

        /// <summary>
        /// The list is created in Start, so FoodFound and FoodLost need Start to have run.
        /// </summary>
        private List<EatableBot> eatables;
        private MoneyData moneyData;

        void Start()
        {
            eatables = new List<EatableBot>();
            moneyData = Singleton<GameData>.Instance.moneyData;

            pickUpFoodBtn.onClick.AddListener(() =>
            {
                var eatableBot = eatables.FirstOrDefault();
                if(eatableBot != null)
                {
                    eatableBot.Eaten();
                    eatables.Remove(eatableBot);

                    // Example with currentHunterChanceToGetMoreFood at 1.5: the first check always
                    // passes because Random.value is at most 1, and the second passes when
                    // Random.value is below 0.5, giving 2 or 3 food. A chance at or below 1 gives
                    // at most one extra.
                    int foodCount = 1;
                    if(playerUpgrades.currentHunterChanceToGetMoreFood > Random.value)
                    {
                        foodCount++;
                    }
                    if (playerUpgrades.currentHunterChanceToGetMoreFood > Random.value + 1)
                    {
                        foodCount++;
                    }
                    moneyData.Food += foodCount;

                    SetButtons();
                }
            });

            eatFoodBtn.onClick.AddListener(() =>
            {
                var eatableBot = eatables.FirstOrDefault();
                if(eatableBot != null)
                {
                    eatableBot.Eaten();
                    eatables.Remove(eatableBot);
                    player.Health += 10;
                    SetButtons();
                    SoundController.Instance.Play("eat", Random.Range(0.5f, 0.7f), Random.Range(0.8f, 1.2f));
                }
            });
        }

        internal void FoodLost(EatableBot eatableBot)
        {
            if(eatables.Contains(eatableBot))
            {
                eatables.Remove(eatableBot);
                SetButtons();
            }
        }

        internal void FoodFound(EatableBot eatableBot)
        {
            // Duplicates are ignored, so an eatable reported twice is listed only once.
            if(!eatables.Contains(eatableBot))
            {
                eatables.Add(eatableBot);
                SetButtons();
            }
        }

        private void SetButtons()
        {
            var eatablesCount = eatables.Count;
            pickUpFoodBtn.gameObject.SetActive(eatablesCount > 0);
            eatFoodBtn.gameObject.SetActive(eatablesCount > 0);
        }
    }
}
