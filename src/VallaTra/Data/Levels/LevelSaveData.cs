using System;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    [Serializable]
    public class LevelSaveData : ISavable
    {
        /// <summary>
        /// How often each level of the level data was offered, in the same order.
        /// </summary>
        private int[] startedTimes;

        public LevelData Data => Singleton<GameData>.Instance.levelData;

        public void Load()
        {
            for (int i = 0; i < Data.levels.Length; i++)
            {
                Data.levels[i].startedTimes = startedTimes[i];
            }
        }

        public void LoadDefault()
        {
            for (int i = 0; i < Data.levels.Length; i++)
            {
                Data.levels[i].startedTimes = 0;
            }
        }

        public void Save()
        {
            startedTimes = new int[Data.levels.Length];
            for (int i = 0; i < Data.levels.Length; i++)
            {
                startedTimes[i] = Data.levels[i].startedTimes;
            }
        }
    }
}
