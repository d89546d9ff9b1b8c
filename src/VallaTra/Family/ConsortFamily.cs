using MalbersAnimations;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

namespace VallaTra.Family
{
    /// <summary>
    /// Companion that follows the player, attacks whatever the player's attack triggers report, and
    /// is teleported back when left too far behind.
    /// </summary>
    public class ConsortFamily : MonoBehaviour, Game.IDamagable
    {
        public enum State
        {
            Follow,  // Следует за игроком
            Attack,  // Атакует врага
            Dead,     // Мёртв
            No
        }

        private State currentState;
        private AnimalAIControl animalAI;                  // Скрипт для управления AI фемили
        private Transform playerTransform;                // Трансформ игрока, за которым будет следовать фемиля
        private Game.IDamagable enemy;      // Текущий враг для атаки
        private NavMeshAgent agent;                       // Агент навигации Unity
        private Animal animal;

        public float maxHealth = 10f;
        public float health = 10f;
        [SerializeField] float attackRangeDist = 3.8f;      // Дистанция атаки фемили
        private Coroutine attackEnemyCoroutine;

        public float damage = 1f;

        // Квадрат дистанции атаки (для оптимизации расчетов)
        private float attackRangeSqrDist;
        private float stoppingDisst;
        public Transform Position => transform;
        public bool IsDead => health <= 0;
        AttackTrigger playerAttackTrigger1;
        AttackTrigger playerAttackTrigger2;
        AttackTrigger playerAttackTrigger3;

        void Start()
        {
            health = maxHealth;
            // Получаем компоненты навигации и создания анимаций
            animalAI = GetComponent<AnimalAIControl>();
            animal = GetComponent<Animal>();
            agent = GetComponentInChildren<NavMeshAgent>();
            attackRangeSqrDist = attackRangeDist * attackRangeDist; // Предварительно вычисляем квадрат дистанции
            // Получаем трансформ игрока
            playerTransform = Game.GameState.instance.player.transform;
            playerAttackTrigger1 = Game.GameState.instance.playerAttackTrigger1;
            playerAttackTrigger2 = Game.GameState.instance.playerAttackTrigger2;
            playerAttackTrigger3 = Game.GameState.instance.playerAttackTrigger3;

            // Read before SetState(Follow), which writes it back into agent.stoppingDistance; each
            // later Follow switch restores it after the attack loop set it to 3.
            stoppingDisst = agent.stoppingDistance;
            // Seeded with No so the SetState(Follow) below passes its "already in this state"
            // guard and runs the follow setup.
            currentState = State.No;
            // Устанавливаем начальное состояние
            SetState(State.Follow);

            // All three player triggers feed the same handler, so a strike from any of them
            // retargets the companion; OnDisable removes the same three subscriptions.
            playerAttackTrigger1.EnemyAttacked += FindEnemy;
            playerAttackTrigger2.EnemyAttacked += FindEnemy;
            playerAttackTrigger3.EnemyAttacked += FindEnemy;

            StartCoroutine(GoToPlayer());
        }

        /// <summary>
        /// Every 10 seconds, if the companion is more than 120 units from the player, it is placed
        /// 4 units behind and 3 units above the player and the agent is warped to match.
        /// </summary>
        IEnumerator GoToPlayer()
        {
            WaitForSeconds wfs = new WaitForSeconds(10);

            while (gameObject.activeInHierarchy)
            {
                yield return wfs;
                if (Vector3.Distance(playerTransform.position, transform.position) > 120)
                {
                    // Example: player at (0,0,0) facing +Z gives (0,3,-4).
                    transform.position = playerTransform.position + playerTransform.forward * -4 + Vector3.up * 3;
                    // Warp is needed because moving the transform alone leaves the NavMeshAgent at
                    // its old spot.
                    agent.Warp(transform.position);
                    animal.SwimKostil = false;
                }
            }
        }

        /// <summary>
        /// Start does not run again, so a re-enable after it restores what OnDisable stopped: the
        /// trigger subscriptions, the teleport loop, and following in place of a stopped attack.
        /// </summary>
        private void OnEnable()
        {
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

            // Stops the teleport loop and any attack loop; OnEnable starts them again.
            StopAllCoroutines();
        }

        /// <summary>
        /// Every branch does nothing when already in the requested state, so repeated calls do not
        /// restart coroutines or reset the target.
        /// </summary>
        private void SetState(State state)
        {
            switch (state)
            {
                case (State.Follow):
                    if (currentState != State.Follow)
                    {
                        currentState = State.Follow;
                        agent.stoppingDistance = stoppingDisst;
                        // Прерываем атаку, если состояние меняется с Attack на Follow
                        if (attackEnemyCoroutine != null)
                        {
                            StopCoroutine(attackEnemyCoroutine);
                        }

                        // isStopped may only be set on an active agent placed on a NavMesh, hence
                        // the guard in every branch.
                        if ((agent.isActiveAndEnabled) && (agent.isOnNavMesh))
                        {
                            agent.isStopped = false;
                        }

                        FollowPlayer();
                    }
                    break;
                case (State.Attack):
                    if (currentState != State.Attack)
                    {
                        currentState = State.Attack;
                        // Запускаем атаку на врага
                        attackEnemyCoroutine = StartCoroutine(GetCloserAndAttack());


                        if ((agent.isActiveAndEnabled) && (agent.isOnNavMesh))
                        {
                            agent.isStopped = false;
                        }
                    }
                    break;
                case (State.Dead):
                    if (currentState != State.Dead)
                    {
                        currentState = State.Dead;

                        if (attackEnemyCoroutine != null)
                        {
                            StopCoroutine(attackEnemyCoroutine);
                        }

                        if ((agent.isActiveAndEnabled) && (agent.isOnNavMesh))
                        {
                            agent.isStopped = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Проверяет, находится ли фемиля в радиусе атаки врага.
        /// </summary>
        private bool IsInAttackRange()
        {
            // Используем квадрат дистанции для большей эффективности
            float distance = (enemy.Position.position - transform.position).sqrMagnitude;
            // Compared against the precomputed square, so attackRangeDist is read only in Start;
            // with 3.8 the threshold is 14.44.
            if (distance < attackRangeSqrDist)
            {
                // Враг в радиусе атаки
                return true;
            }

            // Враг еще не достиг радиуса атаки
            return false;
        }

        /// <summary>
        /// Корутин для атаки врага: сначала идет к нему, затем атакует.
        /// </summary>
        IEnumerator GetCloserAndAttack()
        {
            // One hit per second: the same wait paces both attacks and re-pathing.
            WaitForSeconds wfs = new WaitForSeconds(1f);
            // Двигаемся к врагу, пока он не войдет в радиус атаки
            while (enemy != null && !enemy.IsDead)
            {
                if (IsInAttackRange())
                {
                    transform.LookAt(enemy.Position);
                    enemy.GetHit(this, damage);
                    animal.Attack1 = true;
                }
                else
                {
                    // Overrides the follow stopping distance while chasing; the Follow branch of
                    // SetState restores the captured value.
                    agent.stoppingDistance = 3;
                    animalAI.SetTarget(enemy.Position);
                }

                // Ждем одну секунду перед следующей атакой или сменой состояния
                yield return wfs;
            }

            // When the enemy dies or is cleared, return to the player unless this companion is
            // itself dead.
            if (!IsDead)
            {
                SetState(State.Follow);
            }
        }

        /// <summary>
        /// Находит врага и устанавливает состояние атаки.
        /// </summary>
        void FindEnemy(Game.IDamagable enemy)
        {
            // The enemy is stored before the dead check, so a dead target also replaces the one
            // being chased.
            this.enemy = enemy;
            if (!enemy.IsDead)
            {
                // Если враг найден, переходим в состояние атаки
                SetState(State.Attack);
            }
            else if (!IsDead)
            {
                SetState(State.Follow);
            }
        }

        /// <summary>
        /// Устанавливает цель для AI, чтобы следовать за игроком.
        /// </summary>
        public void FollowPlayer()
        {
            animalAI.SetTarget(playerTransform);
        }

        float timerSwimKostil;

        void Update()
        {
            // Off the NavMesh while swimming the agent cannot steer, so the transform is moved
            // toward the player directly.
            if ((!agent.isOnNavMesh || !agent.enabled) && animal.Swim)
            {
                timerSwimKostil += Time.deltaTime;
                float dist = Vector3.Distance(transform.position, playerTransform.position);
                // Only after 2 seconds in this state and beyond 5 units; the slow 0.01 slerp keeps
                // the turn gradual.
                if ((timerSwimKostil > 2) && (dist > 5))
                {
                    Vector3 dir = playerTransform.position - transform.position;
                    dir.y = 0;
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), 0.01f);
                    transform.Translate(Vector3.forward * Time.deltaTime);
                }
                else if (dist < 5)
                {
                    // Near the player the timer resets so drifting away again waits another 2
                    // seconds before moving.
                    timerSwimKostil = 0;
                    transform.rotation = Quaternion.Slerp(transform.rotation, playerTransform.rotation, 0.01f);
                }
            }
            else
            {
                timerSwimKostil = 0;
            }
        }

        /// <summary>
        /// Health is never reduced here; this only switches to Dead if health was already at or
        /// below 0.
        /// </summary>
        public void GetHit(Game.IDamagable damager, float damage)
        {
            if (IsDead)
            {
                SetState(State.Dead);
            }
        }
    }
}
