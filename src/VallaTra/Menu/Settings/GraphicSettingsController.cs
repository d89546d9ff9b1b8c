/*
 * Left and right buttons cycle the Unity quality level with wrap-around and show its localized
 * name. The index is stored in PlayerPrefs under "indQual", and the stored index defaults to the
 * current quality level.
 */
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Settings {
    public class GraphicSettingsController : MonoBehaviour {
        [SerializeField]
        private Button moveRightButton;
        [SerializeField]
        private Button moveLeftButton;
        [SerializeField]
        private Text textCurrentQuailty;

        string[] namesQualitySettings;

        public int IndexCurrentQuality {
            get => PlayerPrefs.GetInt("indQual", QualitySettings.GetQualityLevel());
            set => PlayerPrefs.SetInt("indQual", value);
        }

        void Start() {
            namesQualitySettings = QualitySettings.names;
            SetQualityLevel(IndexCurrentQuality);
            SetCurrentQualityText(IndexCurrentQuality);
            moveRightButton.onClick.AddListener(() => {
                // ++ on the property first writes the raw next index to PlayerPrefs, then
                // SetQualityLevel wraps it and the wrapped value is written back. Example with 6
                // levels at index 5: 6 is stored, wrapped to 0, and then 0 is stored.
                IndexCurrentQuality = SetQualityLevel(++IndexCurrentQuality);
            });
            moveLeftButton.onClick.AddListener(() => {
                IndexCurrentQuality = SetQualityLevel(--IndexCurrentQuality);
            });
        }

        private int SetQualityLevel(int index) {
            if (index >= namesQualitySettings.Length) {
                index = 0;
            } else if (index < 0) {
                index = namesQualitySettings.Length - 1;
            }
            QualitySettings.SetQualityLevel(index);
            SetCurrentQualityText(index);
            return index;
        }

        private void SetCurrentQualityText(int index) {
            // Quality level names double as localization keys.
            textCurrentQuailty.text = Singleton<LocalizationService>.Instance.GetTextByKey(namesQualitySettings[index]);
        }
    }
}
