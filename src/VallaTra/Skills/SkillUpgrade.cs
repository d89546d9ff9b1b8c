/*
 * Applies a character's skills and the shared upgrades to its ConsortFamily health and damage and
 * to its Animal movement speeds. Setup binds a CharacterSkills, subscribes SetupUpgrades to that
 * character's SkillPointsChanged and to UpgradeController.Upgraded, recalculates once, and passes
 * the skills to CustomizationMate, which must be on the same object.
 */
using VallaTra.Data;
using VallaTra.Family;
using VallaTra.Menu.Customization;
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;
using MalbersAnimations;
using UnityEngine;

namespace VallaTra.Skills
{
	public class SkillUpgrade : MonoBehaviour
	{
		public SkillData.CharacterSkills skills;
		private bool setuped;

		public void Setup(SkillData.CharacterSkills skills)
		{
			// The same skills again change nothing; other skills (after a load, or a pooled body
			// set up anew) replace the old ones and their subscription.
			if (setuped && this.skills == skills)
			{
				return;
			}
			// Calling OnDisable first removes the previous character's handler and the static
			// event handler, so rebinding never leaves two subscriptions.
			OnDisable();
			this.skills = skills;
			skills.SkillPointsChanged += SetupUpgrades;
			SetupUpgrades();
			setuped = true;
			UpgradeController.Upgraded += SetupUpgrades;
			GetComponent<CustomizationMate>().Setup(skills);
		}

		/// <summary>
		/// After Setup, a re-enable subscribes again to what OnDisable removed.
		/// </summary>
		private void OnEnable()
		{
			if (setuped)
			{
				skills.SkillPointsChanged += SetupUpgrades;
				UpgradeController.Upgraded += SetupUpgrades;
			}
		}

		private void OnDisable()
		{
			if (skills != null)
			{
				skills.SkillPointsChanged -= SetupUpgrades;
			}
			UpgradeController.Upgraded -= SetupUpgrades;
		}

		private void SetupUpgrades()
		{
			ConsortFamily consortFamily = GetComponent<ConsortFamily>();
			if (consortFamily == null)
			{
				// A missing ConsortFamily is added on first use, and later calls find and reuse
				// it.
				consortFamily = gameObject.AddComponent<ConsortFamily>();
			}
			UpgradeData upgradeData = Singleton<GameData>.Instance.upgradeData;
			// Health is 30, plus 5 per life point, plus 2 per life upgrade level, and it is
			// refilled to that maximum every time; one point at level 2 gives 39.
			consortFamily.maxHealth = 30f + skills.LifeSkillPoints * 5f + upgradeData.GetUpgradeByName("lifeUpgradeName").CurrentUpgradeLevel * 2f;
			consortFamily.health = consortFamily.maxHealth;
			// Damage is 0.5, plus 0.5 per attack point, plus 0.2 per power level, so two points at
			// level 1 give 1.7.
			consortFamily.damage = 0.5f + skills.AttackSkillPoints * 0.5f + upgradeData.GetUpgradeByName("powerUpgrName").CurrentUpgradeLevel * 0.2f;
			float additionalEnergySpeed = upgradeData.GetUpgradeByName("runnerUpgrName").CurrentUpgradeLevel * 0.1f;
			Animal animal = GetComponent<Animal>();
			animal.walkSpeed.position = skills.EnergySkillPoints * 0.2f + additionalEnergySpeed;
			animal.trotSpeed.position = skills.EnergySkillPoints * 0.2f + additionalEnergySpeed;
			animal.runSpeed.position = skills.EnergySkillPoints * 0.2f + additionalEnergySpeed;
		}
	}
}
