/*
 * A score-target level asset. Listen resets the count and subscribes to the state's score changes.
 * Each change stores the new total, raises InfoChanged so the shown info refreshes, and finishes
 * the level once the total reaches needScores.
 */
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Scores Data", menuName = "Data/Level Data/ Level Scores ", order = 2)]
    public class LevelScores : Level
    {
        [SerializeField] private int needScores;
        [ReadOnly] [SerializeField] private int currentScores;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            // The count lives on a level asset that outlives a single play, so it starts again
            // from zero here.
            currentScores = 0;
            state.LevelScoresChanged += OnScoresChanged;
        }

        public override void Unlisten()
        {
            state.LevelScoresChanged -= OnScoresChanged;
        }

        private void OnScoresChanged(int newScores)
        {
            currentScores = newScores;
            InfoChanged?.Invoke();
            // The check is at-or-above, not equal. With needScores 10, a total of 9 keeps playing,
            // while 10 or a jump to 12 finishes.
            if (newScores >= needScores)
            {
                state.LevelFinished();
            }
        }

        public override bool RefreshGameInfo => true;

        public override string GetLevelInfo()
        {
            // Gives text such as "<scores>: 3/10", with the label taken from the "scores"
            // localization key.
            return $"{LocalizationService.Instance.GetTextByKey("scores")}: {currentScores}/{needScores}";
        }
    }
}
