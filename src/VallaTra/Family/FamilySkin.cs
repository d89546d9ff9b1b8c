/*
 * Sets up one tile in the family skin menu for a character. Setup shows the skin's sprite and then
 * either a select action, if the skin is already bought, or a buy action with its price. Both
 * actions set the character's avatarNum, notify the FamilyChangeSkinMenu through ChangedSkin, save
 * GameData and call OpenFor on the menu. Buying goes through BuyDress, which checks money again,
 * takes the price and marks the skin bought in the shared customization data.
 */
using VallaTra.Menu.Customization;
using VallaTra.Skills;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Family
{
    public class FamilySkin : MonoBehaviour
    {
        public Image tick;
        public Image avatar;
        public Button currentSkinBtn;
        public Button buySkinBtn;
        public Text priceText;

        private SkillData.CharacterSkills character;
        private int thisSkinNum;
        private FamilyChangeSkinMenu familyChangeSkinMenu;
        private Skin skin;

        /// <summary>
        /// thisSkinNum must be this skin's index in the customization skin list, because BuyDress
        /// marks the purchase through that index.
        /// </summary>
        internal void Setup(int thisSkinNum, SkillData.CharacterSkills character,
            FamilyChangeSkinMenu familyChangeSkinMenu, Skin thisSkin, Skin currentSkin)
        {
            skin = thisSkin;
            this.character = character;
            this.thisSkinNum = thisSkinNum;
            this.familyChangeSkinMenu = familyChangeSkinMenu;

            avatar.overrideSprite = skin.skinSprite;
            tick.enabled = false;
            if (thisSkin.babyBought)
            {
                buySkinBtn.gameObject.SetActive(false);
                if (thisSkin == currentSkin)
                {
                    tick.enabled = true;
                }
                else
                {
                    currentSkinBtn.onClick.AddListener(() =>
                    {
                        tick.enabled = true;
                        character.avatarNum = thisSkinNum;
                        familyChangeSkinMenu.ChangedSkin(character);
                        Singleton<Data.GameData>.Instance.saveData.Save();
                        familyChangeSkinMenu.OpenFor(character);
                    });
                }
            }
            else
            {
                priceText.text = skin.price.ToString();
                // Money is checked here only once, when the tile is set up; BuyDress checks it
                // again on click.
                buySkinBtn.interactable = CheckIfPlayerHasMoneyForBuying();
                // If the money check inside BuyDress fails, the menu is still reopened, notified
                // and saved, but nothing is bought.
                buySkinBtn.onClick.AddListener(() =>
                {
                    BuyDress();
                    familyChangeSkinMenu.OpenFor(character);
                    familyChangeSkinMenu.ChangedSkin(character);
                    Singleton<Data.GameData>.Instance.saveData.Save();
                });
            }
        }

        protected void BuyDress()
        {
            if (CheckIfPlayerHasMoneyForBuying())
            {
                // Example: with 100 money and a price of 60, the player keeps 40, the skin is
                // marked bought and the character switches to it at once.
                var moneyData = Singleton<Data.GameData>.Instance.moneyData;
                moneyData.Money -= GetDressPrice();
                Singleton<Data.GameData>.Instance.customiztionData.skins[thisSkinNum].babyBought = true;
                buySkinBtn.gameObject.SetActive(false);
                character.avatarNum = thisSkinNum;
            }
        }

        protected bool CheckIfPlayerHasMoneyForBuying()
        {
            return Singleton<Data.GameData>.Instance.moneyData.Money >= GetDressPrice();
        }

        protected int GetDressPrice()
        {
            return skin.price;
        }
    }
}
