/*
 * Connects SkillData with the save system. Save stores a copy of each character in the
 * serializable characters list. Load replaces SkillData's list with a new ObservableList filled
 * from that saved list, and LoadDefault replaces it with a list holding only a level-1 male
 * Player.
 */
namespace VallaTra.Skills {
    using UnityEngine;
    using VallaTra.Data;
    using System.Collections.Generic;
    using VallaTra.Utils;

    [System.Serializable]
    public class SkillSaveData : ISavable
    {
        public List<SkillData.CharacterSkills> characters;

        public SkillData Data => Singleton<GameData>.Instance.skillData;

        public void Load()
        {
            // Each load installs a new list object, so handlers attached to the previous list's
            // Added and Removed events miss later changes. Subscribing must therefore happen after
            // loading.
            Data.characters = new ObservableList<SkillData.CharacterSkills>();
            Data.characters.AddRange(characters);
        }

        public void LoadDefault()
        {
            Data.characters = new ObservableList<SkillData.CharacterSkills>();

            Data.characters.Add(new SkillData.CharacterSkills("Player", SkillData.CharType.Player, SkillData.Gender.Male));
        }

        public void Save()
        {
            characters = new List<SkillData.CharacterSkills>();
            for (int i = 0; i < Data.characters.Count; i++)
            {
                characters.Add(new SkillData.CharacterSkills(Data.characters[i]));
            }
        }
    }
}
