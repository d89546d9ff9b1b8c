using System;
using UnityEngine;

namespace VallaTra.Game
{
    /// <summary>
    /// The hero's health and energy. PlayerUpgrades sets the maxima and refills both; every write
    /// is announced, and the HUD treats health at or below 0 as death.
    /// </summary>
    public class Player : MonoBehaviour, IDamagable
    {
        [SerializeField]
        private float health = 20;
        [SerializeField]
        private float maxHealth = 20;
        [SerializeField]
        private float energy = 20;
        [SerializeField]
        private float maxEnergy = 20;

        public event Action HealthChanged;
        public event Action EnergyChanged;

        public float Health
        {
            get => health;
            set
            {
                health = value;
                HealthChanged?.Invoke();
            }
        }

        public float MaxHealth
        {
            get => maxHealth;
            set => maxHealth = value;
        }

        public float Energy
        {
            get => energy;
            set
            {
                energy = value;
                EnergyChanged?.Invoke();
            }
        }

        public float MaxEnergy
        {
            get => maxEnergy;
            set => maxEnergy = value;
        }

        public Transform Position => transform;

        public bool IsDead => Health <= 0;

        /// <summary>
        /// A dead player takes no more hits, so death is reported once.
        /// </summary>
        public void GetHit(IDamagable damager, float damage)
        {
            if (!IsDead)
            {
                Health -= damage;
            }
        }
    }
}
