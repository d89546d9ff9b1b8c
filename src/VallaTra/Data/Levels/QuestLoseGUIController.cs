/*
 * Lose window: Show pauses game time and displays the message, and the continue button resumes
 * time and hides the window.
 */
using UnityEngine;
using UnityEngine.UI;
using VallaTra;
using DG.Tweening;
using Vallatra.Ad;
using VallaTra.Game;
using VallaTra.Utils;

namespace VallaTra.Data.Levels {
    public class QuestLoseGUIController : MonoBehaviour {
        public GameTimeController gameTime;
        public GameObject loseGUIwindow;
        public Text loseText;
        public Button continueButton;

        // Start is called before the first frame update
        void Start() {
            continueButton.onClick.AddListener(() => {
                gameTime.Resume();
                loseGUIwindow.SetActive(false);
            });
        }

        internal void Show(string message) {
            gameTime.Pause();
            loseGUIwindow.SetActive(true);
            loseText.text = message;

            var buttonRect = continueButton.GetComponent<RectTransform>();
            buttonRect.localScale = Vector3.zero;
            // SetUpdate(true) runs the tween on unscaled time, so while the game is paused the
            // button still grows from zero to full size over 1 s after a 0.5 s delay.
            buttonRect.DOScale(1, 1).SetUpdate(true).SetDelay(0.5f);
        }
    }
}
