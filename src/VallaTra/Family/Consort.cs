/*
 * Turns a consort NPC into a family member, either in Start when skill data does not report
 * HasNoCosort, or whenever MakeFamilyConsort is called. In the HasNoCosort case the effect object
 * is shown, and the player entering or leaving the trigger toggles the FamilyController's
 * make-family button for this instance. Conversion adds ConsortFamily and SkillUpgrade, sets up
 * stats, takes the Bot out of its spawner, and destroys the effect and this component.
 */
namespace VallaTra.Family
{
    using UnityEngine;
    using System.Linq;
    using VallaTra.Skills;
    using VallaTra.Data;
    using VallaTra.Game;
    using VallaTra.Utils;
    public class Consort : MonoBehaviour
    {
        public GameObject fx;
        private FamilyController family;

        private void Start()
        {
            if (!Singleton<GameData>.Instance.skillData.HasNoCosort)
            {
                // Only the first consort-type entry from skill data is used.
                var cosortStats = Singleton<Data.GameData>.Instance.skillData.GetCharsOfType(VallaTra.Skills.SkillData.CharType.Consort).FirstOrDefault();
                MakeFamilyConsort(cosortStats);
            }
            else
            {
                fx.SetActive(true);
                family = FindObjectOfType<FamilyController>();
            }

        }

        public void MakeFamilyConsort(SkillData.CharacterSkills stats)
        {
            // Components are added only when missing, so calling this twice does not stack
            // duplicates.
            if (gameObject.GetComponent<ConsortFamily>() == null)
                gameObject.AddComponent<ConsortFamily>();
            if (gameObject.GetComponent<SkillUpgrade>() == null)
                gameObject.AddComponent<SkillUpgrade>();

            gameObject.GetComponent<SkillUpgrade>().Setup(stats);


            // Removing NPC part
            Bot bot = GetComponent<Bot>();
            if (bot != null)
            {
                LevelDependentSpawner spawner = bot.spawner as LevelDependentSpawner;
                // The Bot is removed and destroyed only when its spawner is a
                // LevelDependentSpawner; with any other spawner it stays.
                if (spawner != null)
                {
                    spawner.RemoveFromSpawner(bot);
                    Destroy(bot);
                }
            }
            Destroy(fx);
            // Removing this component also ends its trigger handling, so the button is no longer
            // toggled for this object.
            Destroy(this);
        }

        private void OnTriggerEnter(Collider other)
        {
            // family is set only in the HasNoCosort path of Start, so triggers do nothing
            // otherwise.
            if (other.transform.GetComponentInParent<Player>() != null && family != null)
            {
                family.ActivateButtonMakeFamily(true, this);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.transform.GetComponentInParent<Player>() != null && family != null)
            {
                family.ActivateButtonMakeFamily(false, null);
            }
        }
    }
}
