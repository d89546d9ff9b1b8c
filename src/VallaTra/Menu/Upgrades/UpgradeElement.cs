/*
 * Displays one upgrade as a shop row and carries out its purchase. SetupUpgrade fills in the
 * localized name and description, the price and buy button, the sprite and a row of level pips. A
 * click buys through the static UpgradeController helpers and then asks the controller in
 * upgradeControllerRef to rebuild every row.
 */
using VallaTra.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Upgrades
{
    public class UpgradeElement : MonoBehaviour
    {
        [SerializeField]
        private Image avatar;
        [SerializeField]
        private Text priceText;
        [SerializeField]
        private Button buyButton;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text descriptionText;
        [Space]
        [SerializeField]
        private Transform indicatorContainer;
        [SerializeField]
        private GameObject indicatorPrefab;

        private UpgradeData.UpgradeInfo element;
        private List<GameObject> indicatorElements = new List<GameObject>();
        /// <summary>
        /// UpgradeController assigns this right after instantiation and before SetupUpgrade, and
        /// the buy click depends on it.
        /// </summary>
        public UpgradeController upgradeControllerRef;

        private void SetUpgradeName(string upgradeName)
        {
            nameText.text = Singleton<LocalizationService>.Instance.GetTextByKey(upgradeName);
        }

        private void SetUpgradeDescription(string description)
        {
            descriptionText.text = Singleton<LocalizationService>.Instance.GetTextByKey(description);
        }

        private void SetPriceForUpgrade(int price)
        {
            priceText.text = price.ToString();
            // The button shows only whether the price is affordable; ApplyUpgrade checks the level
            // cap again when clicked.
            buyButton.interactable = UpgradeController.CanPlayerBuyUpgrade(element);
            // Clearing the listeners first keeps repeated setups of the same row from stacking
            // purchase handlers.
            buyButton.onClick.RemoveAllListeners();
            buyButton.onClick.AddListener(delegate
            {
                ApplyUpgrade(element);
                // The rebuild destroys this row and creates a fresh one, so the new price, level
                // and affordability appear at once.
                upgradeControllerRef.FillContainerWithData();
            });
        }

        public void ApplyUpgrade(UpgradeData.UpgradeInfo info)
        {
            if (info.MaxUpgradeLevel > info.CurrentUpgradeLevel && UpgradeController.CanPlayerBuyUpgrade(info))
            {
                // The price is read before the level rises, because Price grows with the current
                // level. At a start price of 7, going from level 1 to level 2 costs 19.
                int price = info.Price;
                info.CurrentUpgradeLevel++;
                UpgradeController.Buy(price);
                // Buy raises Upgraded, and Save then persists the change through the SaveData
                // cached by UpgradeController.
                UpgradeController.Save();
            }
        }

        private void SetAvatar(Sprite sprite)
        {
            avatar.overrideSprite = sprite;
        }

        private void SetIndicator(int activatedElements, int allElements)
        {
            for (int i = 0; i < indicatorElements.Count; i++)
            {
                Destroy(indicatorElements[i]);
            }
            indicatorElements.Clear();
            // One pip is made per possible level, and the child named Enabled is shown only on the
            // first activatedElements pips, so level 2 of 5 lights two of five. Each pip prefab
            // needs that child, or Find returns null and the next line throws.
            for (int i = 0; i < allElements; i++)
            {
                GameObject go = Instantiate(indicatorPrefab, indicatorContainer, false);
                indicatorElements.Add(go);
                Transform enabled = go.transform.Find("Enabled");
                enabled.gameObject.SetActive(i < activatedElements);
            }
            StartCoroutine(KostilFillIndicator());
        }

        private IEnumerator KostilFillIndicator()
        {
            // After one frame, width control is switched on and then back off, which leaves the
            // layout group's setting false.
            yield return null;
            indicatorContainer.GetComponent<HorizontalLayoutGroup>().childControlWidth = true;
            indicatorContainer.GetComponent<HorizontalLayoutGroup>().childControlWidth = false;

        }

        public void SetupUpgrade(UpgradeData.UpgradeInfo element)
        {
            // The element is stored first, because SetPriceForUpgrade reads it both for
            // affordability and in its click handler.
            this.element = element;
            SetUpgradeName(element.Name);
            SetUpgradeDescription(element.Description);
            SetPriceForUpgrade(element.Price);
            SetAvatar(element.Sprite);
            SetIndicator(element.CurrentUpgradeLevel, element.MaxUpgradeLevel);
        }

    }
}
