/*
 * A tutorial level asset that subscribes to nothing, never finishes the level itself and reports
 * empty info. RefreshGameInfo is false for it.
 */
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Tutorial Data", menuName = "Data/Level Data/ Level Tutorial ", order = 1)]
    public class LevelTutorial : Level
    {
        private GameState state;

        public override void Listen(GameState state)
        {
        }

        private void OnTutorialFinished()
        {
        }

        public override void Unlisten()
        {
        }

        public override string GetLevelInfo()
        {
            return string.Empty;
        }

        /// <summary>
        /// Unlike the other level assets, it reports false here.
        /// </summary>
        public override bool RefreshGameInfo => false;
    }

}
