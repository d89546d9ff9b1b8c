// Stand-in for the Malbers Animations character-controller asset (not its code): an attack collider that hurts what it touches.
using System;
using UnityEngine;
using VallaTra.Game;

namespace MalbersAnimations
{
    /// <summary>
    /// On a trigger hit of an IDamagable's body (not another trigger, such as a food zone) other than its owner (the
    /// IDamagable in its own parents), deals the owner's Animal.attackStrength and raises EnemyAttacked with what it hit.
    /// </summary>
    public class AttackTrigger : MonoBehaviour
    {
        public event Action<IDamagable> EnemyAttacked;

        private void OnTriggerEnter(Collider other)
        {
            IDamagable owner = GetComponentInParent<IDamagable>();
            IDamagable enemy = other.GetComponentInParent<IDamagable>();
            if (other.isTrigger || enemy == null || enemy == owner)
            {
                return;
            }
            Animal animal = GetComponentInParent<Animal>();
            enemy.GetHit(owner, animal != null ? animal.attackStrength : 0f);
            if (EnemyAttacked != null)
            {
                EnemyAttacked(enemy);
            }
        }
    }
}
