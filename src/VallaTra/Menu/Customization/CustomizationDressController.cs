/*
 * Base class for a cycling item picker. Left and right buttons step an index that wraps at both
 * ends. Each step previews the item, shows a priced buy button for items not yet bought, and lets
 * the subclass record bought items as current. Subclasses supply the catalog and purchase logic.
 * Money changes redraw the preview only while Refresh marks the menu open; closing it resets to
 * the stored item.
 */
using VallaTra.Data;
using VallaTra.Skills;
using VallaTra.Utils;
using VallaTra.Game;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Customization
{
    public abstract class CustomizationDressController : MonoBehaviour
    {
        [SerializeField]
        protected Button rightButtonChangeDress;
        [SerializeField]
        protected Button leftButtonChangeDress;
        [SerializeField]
        protected Button buyDressButton;
        [SerializeField]
        protected Text dressPriceText;

        protected CustomizationData data;
        protected MoneyData moneyData;
        protected SaveData saveData;

        /// <summary>
        /// The hat controller invokes this after a successful purchase.
        /// </summary>
        public System.Action Bought;

        /// <summary>
        /// Wraps the stored index without changing it. With 5 items, 5 reads as 0 and -1 as 4; only
        /// one step past either end is corrected.
        /// </summary>
        public int CurrentDressIndex
        {
            get
            {
                var tempCurrentDress = currentIndexDress;
                if (tempCurrentDress > GetDressArrayLength() - 1)
                {
                    tempCurrentDress = 0;
                }
                if (tempCurrentDress < 0)
                {
                    tempCurrentDress = GetDressArrayLength() - 1;
                }
                return tempCurrentDress;
            }
        }

        protected int currentIndexDress;
        protected GameObject instantiatedDress;
        /// <summary>
        /// Stays false until Refresh opens the menu, so money changes are ignored while it's
        /// closed.
        /// </summary>
        protected bool updateDress;

        protected abstract bool IsBought(int dressNumber);
        protected abstract void InstantiateDress(int dressNumber);
        protected abstract void SetInitialDress();
        protected abstract void BuyDress();
        protected abstract bool CheckIfPlayerHasMoneyForBuying();
        protected abstract int GetDressPrice();
        protected abstract void SetDressAsCurrent(int dressNumber, bool dressBought);
        protected abstract int GetDressArrayLength();

        protected virtual void Awake()
        {
            data = Singleton<GameData>.Instance.customiztionData;
            moneyData = Singleton<GameData>.Instance.moneyData;
            saveData = Singleton<GameData>.Instance.saveData;
            SetChangeDressButtons();
            // SetInitialDress calls ChangeDress, so the data and buttons must be ready before it
            // runs.
            SetInitialDress();
            moneyData.MoneyChanged += RedrawItems;
            updateDress = false;
        }

        private void RedrawItems()
        {
            if (updateDress)
            {
                ChangeDress(currentIndexDress);
            }
        }

        private void OnDestroy()
        {
            moneyData.MoneyChanged -= RedrawItems;
        }

        private void SetChangeDressButtons()
        {
            rightButtonChangeDress.onClick.AddListener(() =>
            {
                // The index is stepped first, then ChangeDress wraps it, and the wrapped value is
                // stored back.
                currentIndexDress = ChangeDress (currentIndexDress += 1);
            });

            leftButtonChangeDress.onClick.AddListener(() =>
            {
                currentIndexDress = ChangeDress (currentIndexDress -= 1);
            });
        }

        protected int ChangeDress (int dressNumber)
        {
            // For example, with 3 items, 3 wraps to 0 and -1 wraps to 2.
            if (dressNumber > GetDressArrayLength() - 1)
            {
                dressNumber = 0;
            }

            if (dressNumber < 0)
            {
                dressNumber = GetDressArrayLength() - 1;
            }

            InstantiateDress(dressNumber);
            var dressBought = IsBought(dressNumber);
            buyDressButton.gameObject.SetActive(!dressBought);
            // Set before the price lookup, since the hat subclass reads the price at
            // currentIndexDress.
            currentIndexDress = dressNumber;
            dressPriceText.text = GetDressPrice().ToString();

            // With too little money the buy button stays visible but can't be clicked.
            buyDressButton.interactable = CheckIfPlayerHasMoneyForBuying();

            SetDressAsCurrent(dressNumber, dressBought);

            if (!dressBought)
            {
                // Old listeners are removed so each shown item has one purchase handler; it saves
                // again after BuyDress.
                buyDressButton.onClick.RemoveAllListeners();
                buyDressButton.onClick.AddListener(() =>
                {
                    BuyDress();
                    Singleton<GameData>.Instance.saveData.Save();
                });
            }
            return dressNumber;
        }

        internal void Refresh(bool menuOpen)
        {
            if (menuOpen)
            {
                updateDress = true;
                RedrawItems();
            }
            else
            {
                // Closing reverts the preview to the stored current item, so an unbought preview
                // never stays on.
                SetInitialDress();
                updateDress = false;
            }
        }
    }
}
