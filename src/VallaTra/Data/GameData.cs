/*
 * Singleton that gathers the game's data containers, so other code reaches upgrades,
 * customization, money, levels, saving and skills through Singleton<GameData>.Instance.
 */
namespace VallaTra.Data
{
    using VallaTra.Data.Levels;
    using VallaTra.Menu.Customization;
    using VallaTra.Menu.Upgrades;
    using VallaTra.Skills;
    using VallaTra.Utils;
    using System.Runtime.Serialization.Formatters.Binary;
    using UnityEngine;

    public class GameData : Singleton<GameData>
    {
        public UpgradeData upgradeData;
        public CustomizationData customiztionData;
        public MoneyData moneyData;
        public LevelData levelData;
        public SaveData saveData;
        public SkillData skillData;
    }

}
