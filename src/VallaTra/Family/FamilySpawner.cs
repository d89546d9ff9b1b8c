/*
 * On Start, places the player's family next to the player. A consort goes two units to the right
 * unless skill data reports no consort, and each baby goes a random one to four units to the left.
 * Each spawned object gets its skill data through SkillUpgrade.Setup, and each baby has its Bot
 * component removed.
 */
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VallaTra.Family
{
    public class FamilySpawner : MonoBehaviour
    {
        private Transform player;
        
        private const string CONSORT = "Consort";
        private const string BABY = "Baby";

        private SkillData skillData;
        private LevelDependentSpawner spawner;

        private void Start()
        {
            player = GameState.instance.player.transform;
            skillData = Singleton<Data.GameData>.Instance.skillData;
            spawner = FindObjectOfType<LevelDependentSpawner>();

            if (!skillData.HasNoCosort)
            {
                SpawnConsort(skillData.GetCharsOfType(SkillData.CharType.Consort), spawner);
            }
            
            SpawnBabies(skillData.GetCharsOfType(SkillData.CharType.Baby));
        }

        private void SpawnBabies(List<SkillData.CharacterSkills> list)
        {
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    SpawnBaby(list[i]);
                }
            }
        }

        private void SpawnConsort(List<SkillData.CharacterSkills> list, LevelDependentSpawner spawner)
        {
            var consort = spawner.Spawn(player.transform.position + Vector3.right * 2f, CONSORT);
            // Only the first consort in the list is set up.
            consort.GetComponent<SkillUpgrade>().Setup(list.FirstOrDefault());
        }

        /// <summary>
        /// Uses the player transform and spawner cached in Start, so Start must have run before
        /// this is called.
        /// </summary>
        internal void SpawnBaby(SkillData.CharacterSkills babySkills)
        {
            var baby = spawner.SpawnBaby(player.transform.position + Vector3.left * Random.Range(1f,4f), BABY);
            baby.GetComponent<SkillUpgrade>().Setup(babySkills);
            var bot = baby.GetComponent<Bot>();
            Destroy(bot);
        }
    }
}
