/*
 * Holds every character's progression in one ScriptableObject: an observable list of
 * CharacterSkills, each with a level, experience, unspent skill points and points in life, energy
 * and attack. Lookups select characters by type, and the player is the first Player-type entry.
 * Experience becomes levels through a fixed table, each level-up grants one skill point, and
 * spending a point raises one skill. Changes to level, experience and points are reported through
 * events on each character.
 */
namespace VallaTra.Skills {
    using UnityEngine;
    using System.Collections.Generic;
    using VallaTra.Utils;
    using System;
    using System.Linq;
    [CreateAssetMenu(fileName = "Skill Data", menuName = "Data/Skill Data", order = 4)]
    public class SkillData : ScriptableObject
    {

        public ObservableList<CharacterSkills> characters;

        public List<CharacterSkills> GetCharsOfType(CharType type)
        {
            return characters.FindAll(t => t.charType == type);
        }

        public CharacterSkills GetPlayerStats()
        {

            // Only the first Player entry counts. When there is none, null is returned, and
            // callers must handle that.
            return characters.FirstOrDefault(t => t.charType == CharType.Player);
        }

        public bool HasNoCosort
        {
            get
            {
                CharacterSkills consort = characters.FirstOrDefault(i => i.charType == CharType.Consort);
                // True when characters contains no Consort entry.
                return consort == null;
            }
        }

        private const int MAX_LEVEL_DETERMINED_IN_TABLE = 20;
        /// <summary>
        /// The experience needed to leave each level, indexed by the current level. Characters made
        /// with the short constructor start at level 1, so their first requirement is 100.
        /// </summary>
        private static readonly int[] LevelXpTable = new int[]
        {
    50, 100, 150, 225, 290, 390, 500, 640, 780, 1000, 1200, 1600, 1900, 2300, 2700, 3200, 3800, 4500, 5500, 6900
        };


        public enum CharType { Player, Consort, Baby}
        public enum Gender { Male, Female }
        //CharacterSkills can't be monobeh or scrptableobject
        [Serializable]
        public class CharacterSkills
        {
            [SerializeField]
            private string name;
            [SerializeField]
            private int skillPointsAvailable;
            [SerializeField]
            private int skillLifePoints;
            [SerializeField]
            private int skillEnergyPoints;
            [SerializeField]
            private int skillAttackPoints;
            [SerializeField]
            private int level;
            [SerializeField]
            private int currentXp;

            public CharType charType;

            public Gender gender;
            public int avatarNum;

            public event System.Action<int> LevelChanged;
            public event System.Action XpChanged;
            public event System.Action SkillPointsChanged;

            /// <summary>
            /// A new character starts at level 1 with no experience, no skill points and avatar 0.
            /// </summary>
            public CharacterSkills(string name, CharType type, Gender gender) : this(0, name, 0, 0, 0, 0, 1, 0, type, gender)
            {

            }
            /// <summary>
            /// Only field values are copied. Subscribers to other's events are not carried over, so
            /// a copy raises its events to nobody until something subscribes.
            /// </summary>
            public CharacterSkills(CharacterSkills other) : this(other.avatarNum,
                                                                 other.name,
                                                                 other.skillPointsAvailable,
                                                                 other.skillLifePoints,
                                                                 other.skillAttackPoints,
                                                                 other.skillEnergyPoints,
                                                                 other.level,
                                                                 other.currentXp,
                                                                 other.charType,
                                                                 other.gender)
            {

            }
            public CharacterSkills(
                int avatarNum,
                string name,
                int skillAvailable,
                int skillLife,
                int skillAttack,
                int skillEnergy,
                int level,
                int currentXp,
                CharType charType = CharType.Player,
                Gender gender = Gender.Male)
            {
                this.avatarNum = avatarNum;
                this.name = name;
                this.skillPointsAvailable = skillAvailable;
                this.skillLifePoints = skillLife;
                this.skillAttackPoints = skillAttack;
                this.skillEnergyPoints = skillEnergy;
                this.level = level;
                this.currentXp = currentXp;
                this.charType = charType;
                this.gender = gender;
            }


            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }

            public int Level { get => level; }

            public int CurrentXp { get => currentXp; }

            /// <summary>
            /// Within the table, level 5 needs LevelXpTable[5] = 390. Past it, the cost grows by
            /// 6900 per level: level 20 needs 6900 and level 21 needs 13800.
            /// </summary>
            public int NeedXpForLevelUp { get
                {
                    if (level < MAX_LEVEL_DETERMINED_IN_TABLE)
                    {
                        return LevelXpTable[level];
                    }
                    else
                    {
                        return LevelXpTable[MAX_LEVEL_DETERMINED_IN_TABLE - 1] +
                            (level - MAX_LEVEL_DETERMINED_IN_TABLE) * LevelXpTable[MAX_LEVEL_DETERMINED_IN_TABLE - 1];
                    }
                }
            }

            public void AddXp(int xp)
            {
                // Amounts of zero or less are ignored, and no event is raised.
                if(xp <= 0)
                {
                    return;
                }
                currentXp += xp;
                // Both reads of NeedXpForLevelUp happen before level++, so the same requirement is
                // checked and subtracted. At most one level is gained per call: at level 1 with 90
                // XP, adding 20 gives 110, which becomes level 2 with 10 XP and one more skill
                // point. Adding 300 instead leaves 290 XP at level 2, above its requirement of
                // 150, until the next call.
                if (currentXp >= NeedXpForLevelUp)
                {
                    currentXp = currentXp - NeedXpForLevelUp;
                    level++;
                    skillPointsAvailable++;
                    LevelChanged?.Invoke(level);
                }
                
                // XpChanged fires after every accepted gain, and after LevelChanged when a level
                // was reached.
                XpChanged?.Invoke();
            }

            public int SkillPointsAvailable
            {
                get
                {
                    return skillPointsAvailable;
                }
            }

            public int AttackSkillPoints { get => skillAttackPoints; }
            public int EnergySkillPoints { get => skillEnergyPoints; }
            public int LifeSkillPoints { get => skillLifePoints; }

            public void AddSkillPoint(Skill skill)
            {
                // Without an unspent point, nothing changes and no event fires.
                if(skillPointsAvailable < 1)
                {
                    return;
                }
                
                switch (skill)
                {
                    case Skill.Life:
                        skillLifePoints++;
                        break;
                    case Skill.Energy:
                        skillEnergyPoints++;
                        break;
                    case Skill.Attack:
                        skillAttackPoints++;
                        break;
                    default:
                        break;
                }
                // Each call spends one point, and SkillPointsChanged fires after the matching
                // skill counter rises.
                skillPointsAvailable--;
                SkillPointsChanged?.Invoke();
            }
        }

        public enum Skill { Life, Energy, Attack }
    }


}
