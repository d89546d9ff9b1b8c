/*
 * Drives the skin shop in the customization menu. Left and right buttons step through the
 * CustomizationData skins with wraparound and preview each on the player model's material. Unowned
 * skins show a buy button with their price, while stepping onto an owned skin equips it. Buying
 * deducts money, marks the skin bought, redraws, saves and raises Bought. Opening pauses game
 * time; closing saves, resumes, reapplies customization and snaps the browser back to the equipped
 * skin. Money changes redraw so the buy button's interactable state follows the balance, and a
 * reward video grants coins scaled by the economy upgrade.
 */
namespace VallaTra.Menu.Customization
{
    using VallaTra.Data;
    using VallaTra.Game;
    using VallaTra.Utils;
    using DG.Tweening;
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    public class CustomizationSkinController : MonoBehaviour
    {
        [Header("Model Refs")]
        [SerializeField] private RectTransform customizationRect;
        [SerializeField] private Camera imageCamera;
        [SerializeField] private Animator customizationCharAnimator;
        [SerializeField] private Transform playerModelTransform;
        [SerializeField] private Button customizationButton;
        [SerializeField] private GameObject customizationMenu;

        [Header("Customization Elements")]
        [SerializeField] private Button customizationElement;
        [SerializeField] private Button rightButtonChangeSkin;
        [SerializeField] private Button leftButtonChangeSkin;
        
        [SerializeField] private Button buySkinButton;
        [SerializeField] private Text priceText;

        [SerializeField] private GameTimeController gameTime;

        [SerializeField] private CustomizationDressController hatDress;
        [SerializeField] private Vallatra.Ad.RewardVideoButton reward;
        [SerializeField] private PlayerCustomization playerCustomization;

        public System.Action Bought;


        private CustomizationData data;

        protected MoneyData moneyData;
        protected SaveData saveData;

        private readonly Quaternion START_ROTATION = Quaternion.Euler(0, 15, 0);
        /// <summary>
        /// First material of the model's SkinnedMeshRenderer, fetched once in Start; every preview
        /// writes its _MainTex.
        /// </summary>
        private Material playerSkinMaterial;
        /// <summary>
        /// The skin being browsed, which can differ from data.skinCurrentIndex while an unowned
        /// skin is shown.
        /// </summary>
        private int currentIndexSkin;

        private bool rotateModel;

        private void Start()
        {
            data = Singleton<GameData>.Instance.customiztionData;
            moneyData = Singleton<GameData>.Instance.moneyData;
            saveData = Singleton<GameData>.Instance.saveData;
            // Closing the menu saves and resumes time. It then redraws the browser on the
            // equipped skin and pops the panel in with a scale tween. SetUpdate(true) lets the
            // tween run even when time is paused.
            customizationElement.onClick.AddListener(() =>
            {
                Singleton<GameData>.Instance.saveData.Save();
                EnableMenu(false);
                gameTime.Resume();
                SetInitialSkin();
                customizationRect.localScale = Vector3.zero;
                customizationRect.DOScale(1, 0.5f)
                .SetUpdate(true)
                .SetDelay(0.3f);
            });

            // A second listener on the same button; both run on each click.
            customizationElement.onClick.AddListener(SaveOnExit);

            customizationButton.onClick.AddListener(() =>
            {
                EnableMenu(true);
                gameTime.Pause();
            });

            // Unsubscribed in OnDestroy.
            moneyData.MoneyChanged += RedrawItems;
            playerSkinMaterial = FindPlayerModelMaterial();
            SetChangeSkinButtons();
            currentIndexSkin = data.skinCurrentIndex;
            RedrawItems();
            EnableMenu(false);
            reward.SetReward(() =>
            {
                int multiplier = Singleton<GameData>.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
                // Upgrade level 3 gives 40 * 3 = 120 coins; level 0 is raised to 1, giving 40.
                if (multiplier < 1) multiplier = 1;
                Singleton<GameData>.Instance.moneyData.Money += 40 * multiplier;
            });
        }

        /// <summary>
        /// Wraps the browsed index without changing it: with 5 skins, 5 reads as 0 and -1 reads as
        /// 4.
        /// </summary>
        public int CurrentDressIndex
        {
            get
            {
                int skinIndex = currentIndexSkin;
                if (skinIndex > data.skins.Length - 1)
                {
                    skinIndex = 0;
                }
                else if (skinIndex < 0)
                {
                    skinIndex = data.skins.Length - 1;
                }
                return skinIndex;
            }
        }


        /// <summary>
        /// While open, the preview animator uses unscaled time so it keeps moving with game time
        /// paused; closing reapplies the equipped skin to the player through PlayerCustomization.
        /// </summary>
        private void EnableMenu(bool enable)
        {
            customizationMenu.SetActive(enable);
            if (enable)
            {
                imageCamera.enabled = true;
                hatDress.Refresh(true);
                customizationCharAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
            else
            {
                imageCamera.enabled = false;
                playerCustomization.SetCustomization();
                hatDress.Refresh(false);
                customizationCharAnimator.updateMode = AnimatorUpdateMode.Normal;
            }
        }

        private void SaveOnExit()
        {
            saveData.Save();
        }

        private void RedrawItems()
        {
            ChangeSkin(currentIndexSkin);
        }

        private void OnDestroy()
        {
            moneyData.MoneyChanged -= RedrawItems;
        }

        private Material FindPlayerModelMaterial()
        {
            return playerModelTransform.gameObject.GetComponent<SkinnedMeshRenderer>().materials[0];
        }

        private void StopModelRotation()
        {
            rotateModel = false;
        }

        private void SetChangeSkinButtons()
        {
            rightButtonChangeSkin.onClick.AddListener(() =>
            {
                // The incremented value is passed in and ChangeSkin wraps it: with 4 skins at
                // index 3, right gives 4, which becomes 0.
                currentIndexSkin = ChangeSkin(currentIndexSkin += 1);
            });
            leftButtonChangeSkin.onClick.AddListener(() =>
            {
                currentIndexSkin = ChangeSkin(currentIndexSkin -= 1);
            });
        }

        private int ChangeSkin(int skinNum)
        {
            if (skinNum > data.skins.Length - 1)
            {
                skinNum = 0;
            }
            else if (skinNum < 0)
            {
                skinNum = data.skins.Length - 1;
            }

            // The preview is shown whether or not the skin is owned.
            playerSkinMaterial.SetTexture("_MainTex", data.skins[skinNum].playerSkin);
            var bought = data.skins[skinNum].bought;

            buySkinButton.gameObject.SetActive(!bought);
            currentIndexSkin = skinNum;
            priceText.text = data.skins[currentIndexSkin].price.ToString();

            // Based on the balance against the browsed skin's price; for owned skins the button is
            // hidden anyway.
            buySkinButton.interactable = CheckIfPlayerHasMoneyForBuying();


            if (bought)
            {
                // Only owned skins are equipped, so browsing past unowned ones leaves the last
                // owned skin equipped.
                data.skinCurrentIndex = skinNum;
            }


            if (!bought)
            {
                // Clearing first keeps exactly one BuySkin listener however many times this
                // redraws.
                buySkinButton.onClick.RemoveAllListeners();
                buySkinButton.onClick.AddListener(() =>
                {
                    BuySkin();

                });
            }
            return skinNum;
        }

        private void BuySkin()
        {
            // Money is checked again at click time, as the balance may have changed since the
            // redraw.
            if (CheckIfPlayerHasMoneyForBuying())
            {
                moneyData.Money -= data.skins[currentIndexSkin].price;
                data.skins[currentIndexSkin].bought = true;
                buySkinButton.gameObject.SetActive(false);
                // Redrawing now takes the bought path, which equips the new skin before the save.
                ChangeSkin(currentIndexSkin);
                saveData.Save();
                if (Bought != null) Bought();
            }
        }

        private bool CheckIfPlayerHasMoneyForBuying()
        {
            return moneyData.Money >= data.skins[currentIndexSkin].price;
        }

        private void SetInitialSkin()
        {
            // Puts the browser back on the equipped skin.
            currentIndexSkin = ChangeSkin(data.skinCurrentIndex);
        }
    }
}
