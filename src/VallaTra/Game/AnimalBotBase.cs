/*
 * Base for the animal bots, holding abstract health properties, a waterMask and a HealthChanged
 * event that ChangedHealth raises when it has subscribers.
 */
using System;
using UnityEngine;

namespace VallaTra.Game
{
    public abstract class AnimalBotBase : Bot
    {
        public abstract float CurrHealth { get; set; }
        public abstract float MaxHealth { get; set; }
        public LayerMask waterMask;

        public event Action HealthChanged;
        public void ChangedHealth()
        {
            if (HealthChanged != null)
            {
                HealthChanged();
            }
        }
    }
}
