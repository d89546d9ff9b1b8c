/*
 * Adds experience to characters through CharacterSkills.AddXp. The player's entry is looked up
 * once in Start and cached, so AddXpToPlayer works only after Start and only if SkillData had a
 * Player entry at that time.
 */
namespace VallaTra.Skills {
    using UnityEngine;
    using VallaTra.Utils;
    using VallaTra.Data;

    public class SkillController : MonoBehaviour
    {
        private SkillData skills;
        private SkillData.CharacterSkills playerSkills;
        // Start is called before the first frame update
        void Start()
        {
            skills = Singleton<GameData>.Instance.skillData;
            playerSkills = skills.GetPlayerStats();
        }

        public void AddXpToPlayer(int xpPoints)
        {
            playerSkills.AddXp(xpPoints);
        }

        public void AddXpToCharacter(SkillData.CharacterSkills character, int xpPoints)
        {
            character.AddXp(xpPoints);
        }
    }
}
