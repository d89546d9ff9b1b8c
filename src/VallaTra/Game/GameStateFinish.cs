using UnityEngine;
using UnityEngine.UI;
using VallaTra.Data.Levels;

namespace VallaTra.Game
{
    /// <summary>
    /// The quest win window. It pauses game time while shown; continue resumes it and finishes
    /// the quest, so its objects go and the givers come back.
    /// </summary>
    public class GameStateFinish : MonoBehaviour
    {
        [SerializeField]
        private GameTimeController gameTime;
        [SerializeField]
        private GameObject winWindow;
        [SerializeField]
        private Button continueButton;

        private QuestController questController;

        void Start()
        {
            continueButton.onClick.AddListener(() =>
            {
                winWindow.SetActive(false);
                gameTime.Resume();
                questController.FinishQuest();
            });
        }

        internal void Win(QuestController questController, Level level)
        {
            this.questController = questController;
            gameTime.Pause();
            winWindow.SetActive(true);
        }
    }
}
