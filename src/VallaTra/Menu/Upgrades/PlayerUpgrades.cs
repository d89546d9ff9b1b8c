/*
 * Recomputes the player's energy, health, hunter food chance, attack strength and movement speed
 * offsets from skill points in SkillData and upgrade levels in UpgradeData. Start caches the
 * components and shared data, subscribes CalculatePlayerStats to UpgradeController.Upgraded and to
 * the character list's Added and Removed events, and runs it once. OnEnable and OnDisable keep
 * those subscriptions tied to whether the object is enabled.
 */
namespace VallaTra.Menu.Upgrades {
    using VallaTra.Utils;
    using UnityEngine;
    using MalbersAnimations;
    using VallaTra.Family;
    using VallaTra.Game;
    using VallaTra.Skills;
    using System.Collections.Generic;
    using VallaTra.Data;
    public class PlayerUpgrades: MonoBehaviour
    {
        [SerializeField]
        private float startSpeed = 3;
        [SerializeField]
        private float startLife = 20;
        [SerializeField]
        private float startJetpackTime = 15;
        [SerializeField]
        private float scoreMultiplier = 1;
        [SerializeField]
        private float startAttackStrength = 1;
        [SerializeField]
        private float startHunterChanceToGetMoreFood = 0.05f;

        /// <summary>
        /// Set by CalculatePlayerStats to startHunterChanceToGetMoreFood plus 0.2 per hunter
        /// upgrade level, so the default 0.05 at level 2 gives 0.45.
        /// </summary>
        public float currentHunterChanceToGetMoreFood;

        private Animal animal;
        private UpgradeData upgrades;
        private SkillData skillData;
        private Player player;

        private void Start()
        {
            player = GetComponent<Player>();
            animal = GetComponent<Animal>();
            upgrades = Singleton<GameData>.Instance.upgradeData;
            skillData = Singleton<GameData>.Instance.skillData;
            UpgradeController.Upgraded += CalculatePlayerStats;
            skillData.characters.Added += CalculatePlayerStats;
            skillData.characters.Removed += CalculatePlayerStats;
            CalculatePlayerStats();
            
        }
        /// <summary>
        /// The handlers are registered in Start; a later enable adds back what OnDisable removed.
        /// </summary>
        private void OnEnable()
        {
            if (skillData != null)
            {
                UpgradeController.Upgraded += CalculatePlayerStats;
                skillData.characters.Added += CalculatePlayerStats;
                skillData.characters.Removed += CalculatePlayerStats;
            }
        }

        /// <summary>
        /// Removed here to keep disabled objects from receiving static events.
        /// </summary>
        private void OnDisable()
        {
            UpgradeController.Upgraded -= CalculatePlayerStats;
            skillData.characters.Added -= CalculatePlayerStats;
            skillData.characters.Removed -= CalculatePlayerStats;
        }


        void CalculatePlayerStats()
        {
            // The local player is the Player-type CharacterSkills entry, while this.player is the
            // Player component. If there is no such entry, nothing is recalculated.
            SkillData.CharacterSkills player = skillData.GetPlayerStats();

            if (player == null)
            {
                return;
            }

            // Every recalculation refills Energy and Health to their new maximums. For example,
            // two energy points give a maximum of 20 + 2 * 5 = 30.
            this.player.MaxEnergy = 20f + player.EnergySkillPoints * 5f;
            this.player.Energy = this.player.MaxEnergy;

            List<SkillData.CharacterSkills> kids = skillData.GetCharsOfType(SkillData.CharType.Baby);
            List<SkillData.CharacterSkills> consorts = skillData.GetCharsOfType(SkillData.CharType.Consort);
            // The attack points of every Baby and Consort entry are added together and count
            // toward the player's maximum health.
            float kidPower = 0;
            if (kids != null & kids.Count > 0)
            {
                for (int i = 0; i < kids.Count; i++)
                {
                    kidPower += kids[i].AttackSkillPoints;
                }
            }
            float consortPower = 0;
            if (consorts != null & consorts.Count > 0)
            {
                for (int i = 0; i < consorts.Count; i++)
                {
                    consortPower += consorts[i].AttackSkillPoints;
                }
            }
            // With startLife 20, life upgrade level 3, one life point and companion attack totals
            // of 2 and 1, the result is 20 + 6 + 5 + 2 + 1 = 34. Each upgrade name used must
            // exist, because GetUpgradeByName returns null for an unknown name and reading its
            // level would then throw.
            this.player.MaxHealth = startLife + upgrades.GetUpgradeByName("lifeUpgradeName").CurrentUpgradeLevel * 2 + player.LifeSkillPoints * 5 + kidPower + consortPower;
            this.player.Health = this.player.MaxHealth;
            currentHunterChanceToGetMoreFood = startHunterChanceToGetMoreFood + upgrades.GetUpgradeByName("hunterUpgrName").CurrentUpgradeLevel * 0.2f;
            // Attack is the start value plus 0.5 per power level plus 0.5 per attack point, so the
            // default 1 with level 2 and one point gives 2.5.
            animal.attackStrength = startAttackStrength + upgrades.GetUpgradeByName("powerUpgrName").CurrentUpgradeLevel * 0.5f + player.AttackSkillPoints * 0.5f;
            // Walk, trot and run all get the same offset: 0.2 per energy point plus 0.1 per runner
            // level, so two points and level 1 give 0.5.
            float additionalEnergySpeed = upgrades.GetUpgradeByName("runnerUpgrName").CurrentUpgradeLevel * 0.1f;
            animal.walkSpeed.position = player.EnergySkillPoints * 0.2f + additionalEnergySpeed;
            animal.trotSpeed.position = player.EnergySkillPoints * 0.2f + additionalEnergySpeed;
            animal.runSpeed.position = player.EnergySkillPoints * 0.2f + additionalEnergySpeed;
        }
    }
}
