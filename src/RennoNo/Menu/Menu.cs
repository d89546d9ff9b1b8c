/*
 * Main menu wiring: the play button loads the scene named "game" through the SceneLoader, and the
 * two settings buttons show and hide the settings panel.
 */
using VallaTra.Data.Levels;
using UnityEngine;
using UnityEngine.UI;

namespace RennoNo.Menu {
    public class Menu : MonoBehaviour {
        public Button playButton;
        public GameObject settingsObject;
        public Button settings;
        public Button closeSettings;
        public SceneLoader loader;

        // Start is called before the first frame update
        void Start() {
            // Time scale is global and survives scene loads, so it is reset here in case a paused
            // scene led back to the menu.
            Time.timeScale = 1;
            playButton.onClick.AddListener(() => {
                loader.Load("game");
            });
			settings.onClick.AddListener(() => {
                settingsObject.SetActive(true);
            });

			closeSettings.onClick.AddListener(() => {
                settingsObject.SetActive(false);
            });
        }
    }
}
