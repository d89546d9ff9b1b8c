using System;
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    /// <summary>
    /// A quest kind offered by the quest givers. The asset's fields come from the level data;
    /// startedTimes is kept across restarts by LevelSaveData.
    /// </summary>
    public abstract class Level : ScriptableObject
    {
        public GameObject[] levelPrefabs;
        /// <summary>
        /// Localization key of the text shown when the quest is proposed.
        /// </summary>
        public string description;
        public int startedTimes;

        /// <summary>
        /// Raised by a level when its mission text changes.
        /// </summary>
        public Action InfoChanged;

        public abstract void Listen(GameState state);

        public abstract void Unlisten();

        public abstract string GetLevelInfo();

        public abstract bool RefreshGameInfo { get; }

        public virtual string GetLoseMessage()
        {
            return LocalizationService.Instance.GetTextByKey("questFailed");
        }
    }
}
