/*
 * Keeps a Text showing the current money: it fills the text on Start, subscribes to MoneyChanged,
 * and unsubscribes on destroy so the shared asset stops calling a destroyed component.
 */
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Data {
    public class MoneyTextRefresh : MonoBehaviour {
        [SerializeField]
        private Text moneyText;

        // Start is called before the first frame update
        void Start() {
            moneyText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
            Singleton<GameData>.Instance.moneyData.MoneyChanged += ChangeMoneyText;
        }

        private void OnDestroy() {
            Singleton<GameData>.Instance.moneyData.MoneyChanged -= ChangeMoneyText;
        }

        private void ChangeMoneyText() {
            moneyText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
        }
    }
}
