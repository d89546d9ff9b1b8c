/*
 * Creates new family characters in the shared skill data and saves them. Other code shows or hides
 * the make-family button through ActivateButtonMakeFamily, which also remembers the consort to
 * bind. Clicking the button adds a consort character of the opposite gender to the player; on
 * success it shows a message and hands the new record to that consort. MakeBaby adds a child of
 * random gender and asks the spawner to place it. Both paths pick names through FindName, so no
 * two characters share a name.
 */
using System.Linq;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Menu.Upgrades;
using VallaTra.Skills;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Family
{
    public class FamilyController : MonoBehaviour
    {
        public FamilySpawner familySpawner;

        public GUITextFadeOut message;
        public Button makeFamily;

        private Consort probableConsort;
        private SkillData skillData;
        private SaveData saveData;

        /// <summary>
        /// These are localization keys, not names; FindName translates a randomly chosen one.
        /// </summary>
        private string[] femaleNames = { "female1", "female2", "female3", "female4", "female5", "female6", "female7", "female8", "female9", "female10", "female11", "female12", "female13", "female14", "female15", "female16", "female17", "female18", "female19", "female20" };
        private string[] maleNames = { "male1", "male2", "male3", "male4", "male5", "male6", "male7", "male8", "male9", "male10", "male11", "male12", "male13", "male14", "male15", "male16", "male17", "male18", "male19", "male20" };

        /// <summary>
        /// A null consort keeps the previously stored one, so hiding the button does not forget it.
        /// </summary>
        internal void ActivateButtonMakeFamily(bool active, Consort consort = null)
        {
            if (consort != null)
            {
                probableConsort = consort;
            }
            makeFamily.gameObject.SetActive(active);
        }

        private void Start()
        {
            skillData = Singleton<GameData>.Instance.skillData;
            saveData = Singleton<GameData>.Instance.saveData;

            makeFamily.onClick.AddListener(() =>
            {
                SkillData.CharacterSkills charSkill = AddConsort();
                if (charSkill != null)
                {
                    message.WriteRealtime(Singleton<LocalizationService>.Instance.GetTextByKey("successMakeFamily"));
                    if (probableConsort != null)
                    {
                        probableConsort.MakeFamilyConsort(charSkill);
                    }
                }
                // Saves even when no consort was created.
                Singleton<GameData>.Instance.saveData.Save();
            }
            );
        }

        public SkillData.CharacterSkills AddConsort()
        {
            // The button is hidden on every call, whether or not a consort is added.
            ActivateButtonMakeFamily(false);
            // Returns null when a consort already exists, and the click handler treats that as no
            // change.
            if (skillData.HasNoCosort)
            {
                SkillData.Gender pg = skillData.GetPlayerStats().gender;
                var corsortGender = pg == SkillData.Gender.Male ? SkillData.Gender.Female : SkillData.Gender.Male;
                var name = FindName(corsortGender);
                var charConsort = new SkillData.CharacterSkills(name, SkillData.CharType.Consort, corsortGender);
                skillData.characters.Add(charConsort);
                saveData.Save();
                return charConsort;
            }
            return null;
        }

        /// <summary>
        /// Draws random keys of the matching gender until the localized text differs from every
        /// existing character's Name.
        /// </summary>
        private string FindName(SkillData.Gender gender)
        {
            string name;

            if (gender == SkillData.Gender.Male)
            {
                do
                {
                    var index = Random.Range(0, maleNames.Length);
                    name = Singleton<LocalizationService>.Instance.GetTextByKey(maleNames[index]);
                } while (skillData.characters.Any(i => i.Name == name));
            }
            else
            {
                do
                {
                    var index = Random.Range(0, femaleNames.Length);
                    name = Singleton<LocalizationService>.Instance.GetTextByKey(femaleNames[index]);
                } while (skillData.characters.Any(i => i.Name == name));
            }

            return name;
        }

        internal void MakeBaby()
        {
            SkillData.Gender pg = skillData.GetPlayerStats().gender;
            // The child is Male only when the roll is above 0.5; for example, 0.73 gives Male and
            // exactly 0.5 gives Female.
            var corsortGender = Random.Range(0f, 1f) > 0.5f ? SkillData.Gender.Male : SkillData.Gender.Female;
            var name = FindName(corsortGender);
            var babyChar = new SkillData.CharacterSkills(name, SkillData.CharType.Baby, corsortGender);
            skillData.characters.Add(babyChar);
            saveData.Save();
            // The character is added to the list and saved before the spawner receives it.
            familySpawner.SpawnBaby(babyChar);
            Singleton<GameData>.Instance.saveData.Save();
        }
    }
}
