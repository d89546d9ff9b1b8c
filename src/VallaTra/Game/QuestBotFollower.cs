/*
 * A companion bot that follows the player and attacks whatever the player hits. Start caches the
 * AI, animal and nav agent, subscribes FindEnemy to the player's three attack triggers and starts
 * a 10-second loop. That loop brings the bot back behind the player when it is over 120 units
 * away. FindEnemy switches to Attack, where a coroutine closes in and strikes once a second until
 * the enemy is gone or dead, then goes back to Follow. Every state change goes through SetState,
 * which ignores a request for the state the bot is already in.
 */
using System.Collections;
using System.Collections.Generic;
using VallaTra.Sound;
using VallaTra.Utils;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;

namespace VallaTra.Game
{
    public class QuestBotFollower : MonoBehaviour, IDamagable
    {
        private AnimalAIControl animalAI;
        private Transform playerTransform;
        private NavMeshAgent agent;
        private Animal animal;
        private AttackTrigger playerAttackTrigger1;
        private AttackTrigger playerAttackTrigger2;
        private AttackTrigger playerAttackTrigger3;

        private State currentState;
        public float maxHealth = 10;
        public float health = 10;
        public float damage = 1;
        private IDamagable enemy;
        private Coroutine attackEnemyCoroutine;
        [SerializeField] private float attackRangeDist = 4;
        /// <summary>
        /// Squared once here so range checks can compare against sqrMagnitude without a square
        /// root. The default 4 gives 16.
        /// </summary>
        private float attackRangeSqrDist;
        public Transform Position => transform;
        /// <summary>
        /// Any health of zero or below counts as dead.
        /// </summary>
        public bool IsDead => health <= 0;

        private void Start()
        {
            health = maxHealth;
            animalAI = GetComponent<AnimalAIControl>();
            animal = GetComponent<Animal>();
            agent = GetComponentInChildren<NavMeshAgent>();
            attackRangeSqrDist = attackRangeDist * attackRangeDist;
            playerTransform = GameState.instance.player.transform;
            playerAttackTrigger1 = GameState.instance.playerAttackTrigger1;
            playerAttackTrigger2 = GameState.instance.playerAttackTrigger2;
            playerAttackTrigger3 = GameState.instance.playerAttackTrigger3;

            // Follow is the enum's default value, so without first setting No, the
            // SetState(Follow) call below would be skipped as a repeat.
            currentState = State.No;
            SetState(State.Follow);
            playerAttackTrigger1.EnemyAttacked += FindEnemy;
            playerAttackTrigger2.EnemyAttacked += FindEnemy;
            playerAttackTrigger3.EnemyAttacked += FindEnemy;
            StartCoroutine(GoToPlayer());
            // Also checks right away, so a bot that starts far from the player is moved without
            // waiting 10 seconds.
            Teleport();
        }

        IEnumerator GoToPlayer()
        {
            var wfs = new WaitForSeconds(10);

            while (gameObject.activeInHierarchy)
            {
                yield return wfs;
                Teleport();
            }
        }

        private void Teleport()
        {
            // Only a bot more than 120 units from the player is moved; nearer ones keep walking.
            if (Vector3.Distance(playerTransform.position, transform.position) > 120)
            {
                // Lands 4 units behind the player and 3 units up.
                transform.position = playerTransform.position + playerTransform.forward * -4 +
                                     Vector3.up * 3;
                // Warp moves the nav agent to the new spot, so its path state matches the moved
                // transform.
                agent.Warp(transform.position);
                animal.SwimKostil = false;
            }
        }

        /// <summary>
        /// Start does not run again, so a re-enable after it restores what OnDisable stopped: the
        /// trigger subscriptions, the teleport loop, and following in place of a stopped attack.
        /// </summary>
        private void OnEnable()
        {
            // OnEnable runs before Start, when the triggers are still null. The first enable
            // returns here and leaves the setup to Start.
            if (playerAttackTrigger1 == null)
            {
                return;
            }
            if (!IsDead)
            {
                SetState(State.Follow);
            }
            playerAttackTrigger1.EnemyAttacked += FindEnemy;
            playerAttackTrigger2.EnemyAttacked += FindEnemy;
            playerAttackTrigger3.EnemyAttacked += FindEnemy;
            StartCoroutine(GoToPlayer());
        }

        private void OnDisable()
        {
            playerAttackTrigger1.EnemyAttacked -= FindEnemy;
            playerAttackTrigger2.EnemyAttacked -= FindEnemy;
            playerAttackTrigger3.EnemyAttacked -= FindEnemy;
            // This also stops the attack coroutine while currentState can still read Attack.
            // OnEnable then sets Follow, which gets past the repeat check.
            StopAllCoroutines();
        }

        private void SetState(State state)
        {
            switch (state)
            {
                case State.Follow:
                    if (currentState != State.Follow)
                    {
                        currentState = State.Follow;
                        if (attackEnemyCoroutine != null)
                        {
                            StopCoroutine(attackEnemyCoroutine);
                        }

                        // isStopped may only be set on an active agent placed on a NavMesh, hence
                        // this check in every branch.
                        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        {
                            agent.isStopped = false;
                        }

                        FollowPlayer();
                    }

                    break;
                case State.Attack:
                    if (currentState != State.Attack)
                    {
                        currentState = State.Attack;
                        // Only one attack loop runs at a time, because repeated Attack requests
                        // are ignored while already attacking.
                        attackEnemyCoroutine = StartCoroutine(GetCloserAndAttack());

                        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        {
                            agent.isStopped = false;
                        }
                    }

                    break;
                case State.Dead:
                    if (currentState != State.Dead)
                    {
                        currentState = State.Dead;
                        if (attackEnemyCoroutine != null)
                        {
                            StopCoroutine(attackEnemyCoroutine);
                        }

                        if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        {
                            agent.isStopped = true;
                        }
                    }

                    break;
            }
        }

        private bool IsInAttackRange()
        {
            // Compares squared distances. With range 4, an enemy 3 units away (9 < 16) is hit,
            // while one 5 units away (25) is chased instead.
            if ((enemy.Position.position - transform.position).sqrMagnitude < attackRangeSqrDist)
                return true;

            return false;
        }

        private IEnumerator GetCloserAndAttack()
        {
            var wfs = new WaitForSeconds(1);
            // Reads the enemy field each pass, so a newer enemy set by FindEnemy becomes the
            // target without restarting the loop.
            while (enemy != null && !enemy.IsDead)
            {
                if (IsInAttackRange())
                {
                    transform.LookAt(enemy.Position);
                    enemy.GetHit(this, damage);
                    // Damage goes to the enemy and the attack animation flag is set on the same
                    // pass, at most once per second.
                    animal.Attack1 = true;
                }
                else
                {
                    animalAI.SetTarget(enemy.Position);
                }

                yield return wfs;
            }

            // A dead bot stays in Dead instead of going back to following.
            if (!IsDead)
            {
                SetState(State.Follow);
            }
        }

        private void FindEnemy(IDamagable enemy)
        {
            // The latest enemy the player hit always replaces the stored one, even while an attack
            // is running.
            this.enemy = enemy;
            if (!enemy.IsDead)
            {
                SetState(State.Attack);
            }
            else if (!IsDead)
            {
                SetState(State.Follow);
            }
        }

        public void FollowPlayer()
        {
            animalAI.SetTarget(playerTransform);
        }

        public void GetHit(IDamagable damager, float damage)
        {
            // The incoming damage value does not change health here. The bot only enters Dead if
            // its health is already at or below zero.
            if (IsDead)
            {
                SetState(State.Dead);
            }
        }

        public enum State
        {
            Follow,
            Attack,
            Dead,
            /// <summary>
            /// No is only the starting value that lets the first SetState(Follow) go through.
            /// </summary>
            No
        }
    }
}
