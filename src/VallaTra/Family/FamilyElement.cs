/*
 * Fills one row of the family panel from a character record and wires its buttons and name field
 * back to the FamilyInfoController. Setup must run once per instance. It copies the character's
 * name, avatar, gender, skill points, XP and baby eligibility into the UI, and adds listeners that
 * capture that character. Almost every action changes the record, asks the controller to Refresh
 * (which destroys and rebuilds every row), and often saves. The row subscribes to the character's
 * LevelChanged event and drops that subscription in OnDisable, which also runs when a refresh
 * destroys the row.
 */
using System.Linq;
using VallaTra.Menu.Customization;
using VallaTra.Data;
using VallaTra.Utils;
using VallaTra.Skills;
using VallaTra.Menu.Upgrades;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Family
{
    public class FamilyElement : MonoBehaviour
    {
        public InputField nameInput;
        public RawImage avatar;
        public GameObject maleGameObject;
        public GameObject femaleGameObject;

        [Space]
        public Text nameText;
        public Text availableSkillPtsText;
        public Text attackSkillPtsText;
        public Text energySkillPtsText;
        public Text lifeSkillPtsText;
        public Text currentLevelText;
        public Text xpToGetNextLvlText;
        [Space]
        public Button makeBabyBtn;
        [Space]
        public Button feedBtn;
        [Space]
        public Button addAttackSkillBtn;
        [Space]
        public Button addEnergySkillBtn;
        [Space]
        public Button addLifeSkillBtn;
        [Space]
        public Button changeSkinBtn;
        [Space]
        public Texture2D cosortAvatar;
        [Space]
        public Texture2D babyAvatar;

        private SkillData.CharacterSkills character;
        private FamilyInfoController controller;

        public void Setup(FamilyInfoController controller, SkillData.CharacterSkills character)
        {
            this.controller = controller;
            this.character = character;

            SetName(character.Name);
            SetAvatar(character);
            SetGender(character.gender);
            SetSkills(character);
            SetXpStats(character);
            SetMakingBaby(character);
            SetSkin(character);

            this.character.LevelChanged += Resetup;
        }

        private void SetSkin(SkillData.CharacterSkills character)
        {
            if (character.charType == SkillData.CharType.Player)
            {
                changeSkinBtn.gameObject.SetActive(false);
            }
            else
            {
                changeSkinBtn.onClick.AddListener(() =>
                {
                    controller.ChangeSkinFor(character);
                });
            }
        }

        private void OnDisable()
        {
            character.LevelChanged -= Resetup;
        }

        /// <summary>
        /// Consort rows get a baby button whose action depends on the player's level and on how
        /// many Baby characters exist; all other rows hide it.
        /// </summary>
        private void SetMakingBaby(SkillData.CharacterSkills character)
        {
            if (character.charType == SkillData.CharType.Consort)
            {
                var babies = Singleton<GameData>.Instance.skillData.GetCharsOfType(SkillData.CharType.Baby);
                var childCount = babies.Count;
                var playerLvl = Singleton<GameData>.Instance.skillData.GetPlayerStats().Level;

                var isEnable = false;

                // Each further child needs a higher player level: none yet needs level 3+, one
                // needs 6+, two need 10+, three need 20+. For example, one child at level 4 fails
                // every branch, while one child at level 7 passes the second. Four or more
                // children never enable the button.
                if (childCount < 1 && playerLvl > 2)
                {
                    isEnable = true;
                }
                else if (childCount < 2 && playerLvl > 5)
                {
                    isEnable = true;
                }
                else if (childCount < 3 && playerLvl > 9)
                {
                    isEnable = true;
                }
                else if (childCount < 4 && playerLvl > 19)
                {
                    isEnable = true;
                }
                else
                {
                    isEnable = false;
                }

                // The button is hidden only above four children; at exactly four it stays visible
                // but reports the error.
                if (childCount > 4)
                {
                    makeBabyBtn.gameObject.SetActive(false);
                }

                if (isEnable)
                {
                    makeBabyBtn.onClick.AddListener(() =>
                    {
                        controller.MakeBaby();
                        Resetup(0);
                    });
                }
                else
                {
                    // childCount and playerLvl are captured now, so the message reflects the
                    // values at setup time.
                    makeBabyBtn.onClick.AddListener(() =>
                    {
                        controller.ErrorMakingBaby(childCount, playerLvl);
                    });
                }
            }
            else
            {
                makeBabyBtn.gameObject.SetActive(false);
            }
        }

        private void SetXpStats(SkillData.CharacterSkills character)
        {
            currentLevelText.text = character.Level.ToString();
            xpToGetNextLvlText.text = character.CurrentXp + "/" + character.NeedXpForLevelUp;
            // The food check runs only at setup; the rebuild after each feeding re-evaluates it.
            feedBtn.interactable = Singleton<GameData>.Instance.moneyData.Food > 0;
            feedBtn.gameObject.SetActive(character.charType != SkillData.CharType.Player);
            feedBtn.onClick.AddListener(() =>
            {
                // One food buys 10 XP; the row rebuilds with the new level and XP, and the data is
                // saved.
                Singleton<GameData>.Instance.moneyData.Food -= 1;
                character.AddXp(10);
                Resetup(character.Level);
                Singleton<GameData>.Instance.saveData.Save();
            });
        }

        /// <summary>
        /// The int parameter matches LevelChanged and is ignored; any call rebuilds the whole list,
        /// this row included.
        /// </summary>
        private void Resetup(int obj)
        {
            controller.Refresh();
        }

        private void SetSkills(SkillData.CharacterSkills character)
        {
            availableSkillPtsText.text = character.SkillPointsAvailable.ToString();
            attackSkillPtsText.text = character.AttackSkillPoints.ToString();
            energySkillPtsText.text = character.EnergySkillPoints.ToString();
            lifeSkillPtsText.text = character.LifeSkillPoints.ToString();

            // Spending buttons are wired only while points remain; after each spend the rebuilt
            // row recalculates this.
            var enable = character.SkillPointsAvailable > 0;

            addAttackSkillBtn.interactable = enable;
            addLifeSkillBtn.interactable = enable;
            addEnergySkillBtn.interactable = enable;

            if (enable)
            {
                // After saving, the UpgradeController found in the scene is told to ForceUpgrade.
                addEnergySkillBtn.onClick.AddListener(() =>
                {
                    character.AddSkillPoint(SkillData.Skill.Energy);
                    controller.Refresh();
                    Singleton<GameData>.Instance.saveData.Save();
                    FindObjectOfType<UpgradeController>().ForceUpgrade();
                });
                addLifeSkillBtn.onClick.AddListener(() =>
                {
                    character.AddSkillPoint(SkillData.Skill.Life);
                    controller.Refresh();
                    Singleton<GameData>.Instance.saveData.Save();
                    FindObjectOfType<UpgradeController>().ForceUpgrade();
                });
                addAttackSkillBtn.onClick.AddListener(() =>
                {
                    character.AddSkillPoint(SkillData.Skill.Attack);
                    controller.Refresh();
                    Singleton<GameData>.Instance.saveData.Save();
                    FindObjectOfType<UpgradeController>().ForceUpgrade();
                });
            }
        }

        private void SetGender(SkillData.Gender gender)
        {
            maleGameObject.SetActive(gender == SkillData.Gender.Male);
            femaleGameObject.SetActive(gender == SkillData.Gender.Female);
        }

        private void SetAvatar(SkillData.CharacterSkills character)
        {
            if (character.charType == SkillData.CharType.Player)
            {
                // The player's picture comes from the scene's PlayerCustomization; other
                // characters use the skin indexed by avatarNum.
                avatar.texture = GameObject.FindObjectOfType<PlayerCustomization>().playerTexture;
            }
            else
            {
                avatar.texture = Singleton<GameData>.Instance.customiztionData.skins[character.avatarNum].skinSprite.texture;
            }
        }

        private void SetName(string name)
        {
            nameInput.text = name;
            // Runs when editing ends. Both checks always run and their localized messages are
            // concatenated, so a one-letter duplicate name gets both messages.
            nameInput.onEndEdit.AddListener((string newName) =>
            {
                var nameLength = ValidateNameLength(newName);
                var seveIdenticName = ValidateIdenticalNames(newName);
                var errMessage = string.Empty;
                if (!nameLength)
                {
                    errMessage += Singleton<LocalizationService>.Instance.GetTextByKey("charNameTooShort");
                }

                if (!seveIdenticName)
                {
                    errMessage += Singleton<LocalizationService>.Instance.GetTextByKey("charIdenticalName");
                }

                if (nameLength && seveIdenticName)
                {
                    character.Name = newName;
                    nameText.text = newName;
                }
                else
                {
                    // A rejected name is reverted in the field, and the controller shows the
                    // error.
                    nameInput.text = character.Name;
                    controller.ErrorChangingName(character, newName, errMessage);
                }
            });
        }

        /// <summary>
        /// Accepts a name nobody has, or one held only by this character, so confirming the
        /// unchanged name passes.
        /// </summary>
        private bool ValidateIdenticalNames(string newName)
        {
            var names = Singleton<GameData>.Instance.skillData.characters.FindAll(c => c.Name == newName);
            return names.Count < 1 || (names.Count == 1 && names.First() == character);
        }

        /// <summary>
        /// Needs at least two characters: "A" fails, "Al" passes.
        /// </summary>
        private bool ValidateNameLength(string newName)
        {
            return newName.Length > 1;
        }
    }
}
