/*
 * Saves and restores the current level of every upgrade in the shared UpgradeData, matching
 * entries by array position. Save copies each level into currentUpgradeLevel, Load writes those
 * values back, and LoadDefault sets every level to zero. Load needs that array to hold at least
 * Data.Count values, in the same order as the asset's elements.
 */
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data
{
    [System.Serializable]
    public class UpgradeSaveData : ISavable
    {
        private int[] currentUpgradeLevel;
        public UpgradeData Data => Singleton<GameData>.Instance.upgradeData;

        public void Load()
        {
            for (int i = 0; i < Data.Count; i++)
            {
                Data[i].CurrentUpgradeLevel = currentUpgradeLevel[i];
            }
        }
        public void LoadDefault()
        {
            for (int i = 0; i < Data.Count; i++)
            {
                Data[i].CurrentUpgradeLevel = 0;
            }
        }

        public void Save()
        {
            currentUpgradeLevel = new int[Data.Count];
            for (int i = 0; i < Data.Count; i++)
            {
                currentUpgradeLevel[i] = Data[i].CurrentUpgradeLevel;
            }
        }
    }
}
