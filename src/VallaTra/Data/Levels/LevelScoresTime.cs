/*
 * A timed score-target level asset. Listen resets the count, subscribes to score changes and
 * starts the state's timer with this asset's time. Each change updates the count, raises
 * InfoChanged and finishes the level once the total reaches needScores.
 */
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Scores Time Data", menuName = "Data/Level Data/ Level Time ", order = 4)]
    public class LevelScoresTime : Level
    {
        [SerializeField] private float time;
        [SerializeField] private int needScores;
        [ReadOnly] [SerializeField] private int currentScores;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            // The count sits on a reused level asset, so it starts from zero for each play.
            currentScores = 0;
            state.LevelScoresChanged += OnScoresChanged;
            // Runs the timer for the configured seconds. What the false flag selects is decided by
            // GameState.
            state.StartTimer(time, false);
        }

        public override void Unlisten()
        {
            state.LevelScoresChanged -= OnScoresChanged;
        }

        private void OnScoresChanged(int newScores)
        {
            currentScores = newScores;
            InfoChanged?.Invoke();
            // Reaching or passing the target finishes the level. With needScores 5, totals of 5 or
            // 7 both end it.
            if (newScores >= needScores)
            {
                state.LevelFinished();
            }
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            return $"{LocalizationService.Instance.GetTextByKey("scores")}: {currentScores}/{needScores}";
        }
    }

}
