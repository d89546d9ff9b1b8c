/*
 * A reach-point level asset. While it listens to a GameState, it finishes the level as soon as
 * that state raises PointReached, and it shows a localized short description as its info. Unlisten
 * relies on the state stored by Listen.
 */
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Reach Point", menuName = "Data/Level Data/Level Reach Point ", order = 2)]
    public class LevelReachPoint : Level
    {
        [SerializeField] private string shortDescriptionLocalizationKey;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            // The handler keeps no count, so the first reached point ends the level.
            state.PointReached += OnPointReached;
        }

        private void OnPointReached()
        {
            state.LevelFinished();
        }

        public override void Unlisten()
        {
            state.PointReached -= OnPointReached;
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return LocalizationService.Instance.GetTextByKey(shortDescriptionLocalizationKey);
        }
    }
}
