using UnityEngine;
using UnityEngine.UI;
using VallaTra.Data;
using VallaTra.Utils;

namespace VallaTra.Game
{
    /// <summary>
    /// The tutorial window, shown after the first-launch name and sex step. Closing it clears
    /// CustomizationData.showTutorial and saves; until then it shows again on each later start.
    /// </summary>
    public class Tutorial : MonoBehaviour
    {
        [SerializeField]
        private GameObject tutorialWindow;
        [SerializeField]
        private Button closeButton;

        void Start()
        {
            closeButton.onClick.AddListener(() =>
            {
                tutorialWindow.SetActive(false);
                Singleton<GameData>.Instance.customiztionData.showTutorial = false;
                Singleton<GameData>.Instance.saveData.Save();
            });
            if (!Singleton<GameData>.Instance.customiztionData.firstLaunch)
            {
                StartTutorial();
            }
        }

        public void StartTutorial()
        {
            if (Singleton<GameData>.Instance.customiztionData.showTutorial)
            {
                tutorialWindow.SetActive(true);
            }
        }
    }
}
