/*
 * Gives each reward video button the same reward: money of 40 times the economy upgrade level,
 * with the level counted as at least 1, followed by a save.
 */
using Vallatra.Ad;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Rewards {
    public class RewardController : MonoBehaviour {
        [SerializeField]
        private RewardVideoButton[] buttons;
        // Start is called before the first frame update
        void Start() {
            for (int i = 0; i < buttons.Length; i++) {
                buttons[i].SetReward(() => {
                    var upgrLevel = Singleton<Data.GameData>.Instance.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel;
                    // Level 0 still pays 40; level 3 pays 120.
                    if (upgrLevel < 1) {
                        upgrLevel = 1;
                    }
                    Singleton<Data.GameData>.Instance.moneyData.Money += 40 * upgrLevel;
                    Singleton<Data.GameData>.Instance.saveData.Save();
                });
            }
        }
    }
}
