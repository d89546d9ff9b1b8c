/*
 * Implements the picker for hats. It previews a hat prefab under the player's head with its own
 * copy of the hat's material, reads bought flags and prices from the hat list, and spends money to
 * buy the hat at the current index. Only bought hats are written back as the current hat.
 */
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace VallaTra.Menu.Customization
{
    public class CustomizationHatController : CustomizationDressController
    {
        [SerializeField]
        private Transform playerHead;
        /// <summary>
        /// A per-preview copy of the hat's material, destroyed together with its hat.
        /// </summary>
        private Material dressMaterial;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override bool IsBought(int hatNum)
        {
            return data.hats[hatNum].bought;
        }

        protected override void InstantiateDress(int hatNum)
        {
            if (instantiatedDress != null)
            {
                // The previous preview hat, with the material copied for it, is destroyed before a
                // new one is created, so only one is ever attached.
                Destroy(instantiatedDress);
                // Any copied material is destroyed with the old hat, so copies don't pile up as
                // the player browses.
                if (dressMaterial != null)
                {
                    Destroy(dressMaterial);
                }
            }

            // An entry with no prefab shows nothing, leaving the head bare.
            if (data.hats[hatNum] != null && data.hats[hatNum].obj != null)
            {
                instantiatedDress = Instantiate(data.hats[hatNum].obj, playerHead);
                if (data.hats[hatNum].material != null)
                {
                    dressMaterial = new Material(data.hats[hatNum].material);
                    // The prefab needs a MeshRenderer somewhere in its hierarchy for the copied
                    // material to be applied.
                    instantiatedDress.GetComponentInChildren<MeshRenderer>().material = dressMaterial;
                }
            }
        }

        protected override void SetInitialDress()
        {
            currentIndexDress = ChangeDress(data.hatCurrentIndex);
        }

        protected override void BuyDress()
        {
            // Checked again at click time, since money may have changed after the button was
            // drawn.
            if (CheckIfPlayerHasMoneyForBuying())
            {
                moneyData.Money -= GetDressPrice();
                data.hats[currentIndexDress].bought = true;
                buyDressButton.gameObject.SetActive(false);
                // Redraws with the hat now marked bought, which stores it as the current hat.
                ChangeDress(currentIndexDress);
                saveData.Save();
                Bought?.Invoke();
            }
        }

        protected override bool CheckIfPlayerHasMoneyForBuying()
        {
            return moneyData.Money >= GetDressPrice();
        }

        protected override int GetDressPrice()
        {
            // Uses currentIndexDress rather than the number given to ChangeDress, which is why the
            // base class sets that field first.
            return data.hats[currentIndexDress].price;
        }

        protected override void SetDressAsCurrent(int dressNumber, bool dressBought)
        {
            if (dressBought)
            {
                data.hatCurrentIndex = dressNumber;
            }
        }

        protected override int GetDressArrayLength()
        {
            return data.hats.Length;
        }
    }
}
