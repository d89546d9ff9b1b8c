/*
 * Runs the first-launch character setup, one frame after Start when the first-launch flag is set.
 * It pauses game time, shows the menu and avatar camera, and wires the name field and gender
 * buttons to the player stats from SkillData. The start button needs a name of at least two
 * characters and a chosen gender. If both hold, it resumes time, clears the first-launch flag,
 * saves and starts the tutorial; otherwise it shows a localized message built from the failed
 * checks.
 */
namespace VallaTra.Menu.Customization
{
    using VallaTra.Data;
    using VallaTra.Game;
    using VallaTra.Skills;
    using VallaTra.Utils;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    public class CustomizationSexAndName : MonoBehaviour
    {
        [SerializeField] private Camera cameraAvatar;
        [SerializeField] private Tutorial tutorial;
        [SerializeField] private GameTimeController time;
        [SerializeField] private GameObject customizationMenu;
        [SerializeField] private InputField input;
        [SerializeField] private Button male;
        [SerializeField] private Button female;
        [SerializeField] private Button startGame;
        [SerializeField] private GUITextFadeOut textMessage;
        
        private CustomizationData dataCustomization;
        private SkillData skillData;
        private SkillData.CharacterSkills playerInfo;
        private bool sexChosen;

        private void Start()
        {
            dataCustomization = Singleton<GameData>.Instance.customiztionData;
            skillData =Singleton<GameData>.Instance.skillData;
            playerInfo = skillData.GetPlayerStats();

            if (dataCustomization.firstLaunch)
                StartCoroutine(StartMenu());
        }

        private IEnumerator StartMenu()
        {
            // yield return null defers the rest to the next frame, after this frame's Start calls
            // have run.
            yield return null;
            time.Pause();

            input.caretBlinkRate = 0.5f;
            customizationMenu.SetActive(true);
            cameraAvatar.enabled = true;
            sexChosen = false;

            // With the length check below, accepted names are 2 to 25 characters.
            input.characterLimit = 25;
            // Every edit writes the whole current text into the player's name.
            input.onValueChanged.AddListener((i) => playerInfo.Name = i);
            // The chosen button gets full alpha and the other half alpha, keeping their RGB;
            // sexChosen stays true once any button is pressed.
            male.onClick.AddListener(() =>
            {
                sexChosen = true;
                playerInfo.gender = SkillData.Gender.Male;
                var maleImage = male.gameObject.GetComponent<Image>();
                Color color = maleImage.color;
                maleImage.color = new Color(color.r, color.g, color.b, 1f);
                var femaleImage = female.gameObject.GetComponent<Image>();
                Color colorFemale = femaleImage.color;
                femaleImage.color = new Color(colorFemale.r, colorFemale.g, colorFemale.b, 0.5f);
            });
            female.onClick.AddListener(() =>
            {
                sexChosen = true;
                playerInfo.gender = SkillData.Gender.Female;
                var maleImage = male.gameObject.GetComponent<Image>();
                Color color = maleImage.color;
                maleImage.color = new Color(color.r, color.g, color.b, 0.5f);
                var femaleImage = female.gameObject.GetComponent<Image>();
                Color colorFemale = femaleImage.color;
                femaleImage.color = new Color(colorFemale.r, colorFemale.g, colorFemale.b, 1f);
            });
            startGame.onClick.AddListener(() =>
            {
                // A one-letter name with no gender yields charNameTooShort followed by
                // alsoNeedToChooseSex; a valid name with no gender yields only chooseMaleFemale.
                string textOut = string.Empty;
                bool nameValidation = ValidateShortName();
                if (!nameValidation)
                    textOut += Singleton<LocalizationService>.Instance.GetTextByKey("charNameTooShort");
                bool sexValidation = ValidateSex();
                if (!sexValidation)
                {
                    if (textOut != string.Empty)
                        textOut += Singleton<LocalizationService>.Instance.GetTextByKey("alsoNeedToChooseSex");
                    else
                        textOut += Singleton<LocalizationService>.Instance.GetTextByKey("chooseMaleFemale");

                }
                if (nameValidation && sexValidation)
                {
                    time.Resume();
                    customizationMenu.SetActive(false);
                    // The flag is cleared before Save so the stored state records setup as done
                    // and Start skips this menu next launch.
                    dataCustomization.firstLaunch = false;
                    cameraAvatar.enabled = false;
                    Singleton<GameData>.Instance.saveData.Save();
                    tutorial.StartTutorial();
                }
                else
                {
                    textMessage.WriteRealtime(textOut);
                }

            });
        }

        private bool ValidateSex()
        {
            return sexChosen;
        }

        private bool ValidateShortName()
        {
            // Requires at least two characters.
            return playerInfo.Name.Length > 1;
        }
    }

}
