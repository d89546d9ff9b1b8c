/*
 * Money and food live in a ScriptableObject whose setters raise MoneyChanged or FoodChanged on
 * every assignment, even when the value is unchanged. MoneySaveData is the serializable snapshot:
 * Save copies the asset's values in, Load pushes them back through the setters so listeners
 * refresh, and LoadDefault sets both to zero.
 */
using System;
using UnityEngine;
using VallaTra.Utils;

namespace VallaTra.Data {
    [CreateAssetMenu(fileName = "Money Data", menuName = "Data/Money Data", order = 3)]
    public class MoneyData : ScriptableObject {
        [SerializeField]
        private int money;

        [SerializeField]
        private int food;

        public Action MoneyChanged;
        public Action FoodChanged;

        public int Money {
            get => money; set {
                money = value;
                if (MoneyChanged != null) {
                    MoneyChanged();
                }
            }
        }

        public int Food {
            get => food; set {
                food = value;
                if (FoodChanged != null) {
                    FoodChanged();
                }
            }
        }
    }

    [Serializable]
    public class MoneySaveData : ISavable {
        int gold;
        int food;

        /// <summary>
        /// Looked up through the GameData singleton on each access.
        /// </summary>
        public MoneyData Data => Singleton<GameData>.Instance.moneyData;
        public void Load() {
            Data.Money = gold;
            Data.Food = food;
        }

        public void LoadDefault() {
            Data.Money = 0;
            Data.Food = 0;
        }

        public void Save() {
            gold = Data.Money;
            food = Data.Food;
        }
    }
}
