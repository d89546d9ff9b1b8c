/*
 * A race level asset. While it listens to a GameState, it finishes the level on that state's first
 * reported reached point. It also supplies localized texts for the level info and the lose
 * message. Unlisten uses the state stored by Listen, so Listen must run first.
 */
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Race", menuName = "Data/Level Data/Level Race ", order = 10)]
    public class LevelRace : Level
    {
        [SerializeField] private string shortDescriptionLocalizationKey;
        [SerializeField] private string loseMessage;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            // Each PointReached event finishes the level; this asset keeps no count of points.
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

        public override string GetLoseMessage()
        {
            // loseMessage holds a localization key, not display text.
            return LocalizationService.Instance.GetTextByKey(loseMessage);
        }
    }

}
