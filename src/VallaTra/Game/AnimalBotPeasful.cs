/*
 * Drives a pooled animal that wanders calmly until it is hit, then chases and bites its attacker.
 * Update pursues or attacks only while currentAgressiveness is set; otherwise it stays in Move and
 * picks wander points on the NavMesh. GetHit turns aggression on and chooses the target, and on
 * the killing blow it enters Death, whose coroutine returns the corpse to the spawner after 20
 * seconds. OnEnable restores full health and clears the target and aggression whenever the pooled
 * object is reactivated, so each life starts calm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using VallaTra.Utils;
using VallaTra.Sound;

namespace VallaTra.Game
{
    public class AnimalBotPeasful : AnimalBotBase, IDamagable
    {
        [SerializeField] private LayerMask groundMask;
        [SerializeField] protected float speed;
        [SerializeField] private string[] soundOnGetHit;
        [SerializeField] private string[] soundOnDie;
        [SerializeField] private int xp;

        [SerializeField] private float damage;
        [SerializeField] private float health;
        [SerializeField] private float attackRangeDist;
        [SerializeField] private float pursueRangeDist;

        private float currHealth;
        private Timer timerAttack;
        private NavMeshAgent agent;

        private float attackRangeSqrDist;
        private float pursueRangeSqrDist;
        private const string ATTACK_SND = "Attack_snd";

        private Animator animator;

        private int animSpeed;
        private int animDeath;
        private int animAttck;
        private int animRandAttck;

        /// <summary>
        /// False on every activation and set by GetHit. While it is false, Update never pursues or
        /// attacks, even with a target in range.
        /// </summary>
        private bool currentAgressiveness;

        private EatableBot eatableBot;

        private State currentState;

        private int groundAndWaterMask;

        /// <summary>
        /// Current target; on a reused bot it stays null until the first hit.
        /// </summary>
        private IDamagable enemy;


        /// <summary>
        /// Cancels any pending Death wait before returning the bot to the pool, so ReturnInPull is
        /// not called twice.
        /// </summary>
        internal void Eaten()
        {
            StopAllCoroutines();
            spawner.ReturnInPull(this);
        }

        /// <summary>
        /// Zero counts as dead, so a hit that brings health to exactly 0 kills the bot.
        /// </summary>
        public bool Dead { get { return CurrHealth <= 0; } }

        public bool IsDead { get { return CurrHealth <= 0; } }

        public Transform Position { get { return transform; } }

        /// <summary>
        /// Every write raises HealthChanged through the base class, including the reset in
        /// OnEnable.
        /// </summary>
        public override float CurrHealth
        {
            get => currHealth;
            set
            {
                currHealth = value;
                ChangedHealth();
            }
        }

        public override float MaxHealth
        {
            get => health;
            set => health = value;
        }

        private void Start()
        {
            agent = GetComponent<NavMeshAgent>();
            agent.speed = speed;

            animator = GetComponent<Animator>();
            timerAttack = GetComponent<Timer>();
            eatableBot = GetComponentInChildren<EatableBot>();

            animSpeed = Animator.StringToHash("Speed");
            animDeath = Animator.StringToHash("Death");
            animAttck = Animator.StringToHash("Attack");
            animRandAttck = Animator.StringToHash("RandAttack");

            currentState = State.Idle;
            attackRangeSqrDist = attackRangeDist * attackRangeDist;
            pursueRangeSqrDist = pursueRangeDist * pursueRangeDist;

            timerAttack.Cooldown = 2f;
            // Start runs after OnEnable, so on a first life this is set; GetHit still replaces it
            // with whoever hits the bot first, so the bot only targets its attacker.
            enemy = FindObjectOfType<Player>();

            groundAndWaterMask = waterMask | groundMask;
        }

        /// <summary>
        /// Runs on each activation, and before Start on the first one. Resetting aggression here
        /// returns a recycled bot to calm wandering.
        /// </summary>
        protected virtual void OnEnable()
        {
            CurrHealth = health;
            enemy = null;
            currentAgressiveness = false;
        }

        private IEnumerator EnableAgent()
        {
            yield return null;
            agent.updatePosition = true;
        }
        protected virtual void OnDisable()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Runs every frame. If the bot is aggressive and the target is in pursue range but outside
        /// attack range, it pursues. If the target is in attack range and the timer is ready, it
        /// attacks. If the target is in attack range but the timer is not ready, the state is
        /// unchanged. In any other case the bot moves.
        /// </summary>
        private void Update()
        {
            if (Dead) { return; }

            bool inPursueRange = enemy != null && IsInPursueRange();

            // A calm bot with the player inside pursue range still wanders, because aggression is
            // required as well.
            if (enemy != null && inPursueRange && currentAgressiveness)
            {

                bool inAttackRange = IsInAttackRange();


                // While an attack's 1.5 second lock runs, nothing else changes the state.
                if (currentState == State.Attacking) { return; }

                // CanAttack resets the timer, so it is evaluated only when the target is in attack
                // range.
                if (inAttackRange && CanAttack())
                {
                    SetState(State.Attack);
                }
                else if (!inAttackRange && inPursueRange)
                {
                    SetState(State.Pursue);
                }
            }
            else
            {
                SetState(State.Move);
            }
        }


        private bool IsInPursueRange()
        {
            if ((enemy.Position.position - transform.position)
                .sqrMagnitude < pursueRangeSqrDist)
            { return true; }
            return false;
        }

        private bool CanAttack()
        {
            if (timerAttack.Ready) { timerAttack.Reset(); return true; }
            return false;
        }


        private bool IsInAttackRange()
        {
            if ((enemy.Position.position - transform.position)
                .sqrMagnitude < attackRangeSqrDist)
            { return true; }
            return false;
        }

        /// <summary>
        /// Applies a state immediately. Move and Pursue are entered again every frame from Update,
        /// so they act as per-frame steering.
        /// </summary>
        private void SetState(State newState)
        {
            currentState = newState;

            switch (newState)
            {
                case State.Idle:
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        agent.isStopped = true;
                    animator.SetFloat(animSpeed, 0f);

                    return;

                case State.Move:
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        agent.isStopped = false;
                    agent.speed = speed;

					animator.SetFloat(animSpeed, agent.velocity.magnitude);
					// A new wander point within 20 units is picked only once the agent is within 4
					// units of its current destination.
					if (agent.isActiveAndEnabled && agent.isOnNavMesh && agent.remainingDistance < 4f)
					{
						agent.SetDestination(FindNewDestination(20f));
					}
					return;
                case State.Pursue:
                    agent.isStopped = false;
                    // Pursuit runs at twice the configured speed, and the destination tracks the
                    // target every frame.
                    agent.speed = speed * 2f;

                    animator.SetFloat(animSpeed, agent.velocity.magnitude);
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        agent.SetDestination(enemy.Position.position);

                    return;
                case State.Attack:
                    agent.isStopped = true;
                    // Damage lands as soon as the attack starts; only the sound is delayed.
                    Attack(damage);
                    transform.LookAt(enemy.Position);
                    // Only the yaw from LookAt is kept, so a target at a different height does not
                    // tilt the body.
                    transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
                    animator.SetTrigger(animAttck);
                    // The int overload of Random.Range excludes the upper bound, so the animator
                    // receives a value from 0 to 3.
                    animator.SetInteger(animRandAttck, UnityEngine.Random.Range(0, 4));
                    animator.SetFloat(animSpeed, 0f);
                    // Attack is a one-shot entry that hands over straight away to Attacking, the
                    // state Update waits on.
                    SetState(State.Attacking);
                    return;
                case State.Attacking:
                    StartCoroutine(Attacking());
                    return;

                case State.Death:
                    agent.isStopped = true;

                    animator.SetTrigger(animDeath);
                    if(eatableBot != null)
                    {
                        eatableBot.Dead();
                    }
                    // The corpse stays for 20 seconds before going back to the pool, unless Eaten
                    // runs first.
                    StartCoroutine(Death());
                    return;
                default:
                    return;
            }

        }


        /// <summary>
        /// Random NavMesh point within range whose surface, checked from above, is ground rather
        /// than water. It makes one try plus five retries and falls back to the last sample, or to
        /// its own position when that sample found no NavMesh.
        /// </summary>
        private Vector3 FindNewDestination(float range)
        {
            // The raw point is exactly range away in any 3D direction, so it may lie above or
            // below the terrain until SamplePosition snaps it to the NavMesh.
            Vector3 rndPosition = UnityEngine.Random.onUnitSphere * range;
            rndPosition += transform.position;
            NavMeshHit hit;
            NavMesh.SamplePosition(rndPosition, out hit, range, NavMesh.AllAreas);
            
          // The ray starts at y = 60 and reaches down to -140. Water is in the mask, so water
          // stops the ray before any ground beneath it.
          if(Physics.Raycast(new Vector3(hit.position.x, 60f, hit.position.z), Vector3.down,
                out RaycastHit hitResult, 200f, groundAndWaterMask, QueryTriggerInteraction.Ignore))
            {
                int layer = hitResult.transform.gameObject.layer;
                // This is true only when the hit layer's bit is set in groundMask. For example,
                // 256 (layer 8) combined with a hit on layer 4 gives 272, which differs, so the
                // point is rejected.
                if (groundMask == (groundMask | 1 << layer))
                {


                    return hit.position;
                }
            }

            for (int i = 0; i < 5; i++)
            {
                rndPosition = UnityEngine.Random.onUnitSphere * range;
                rndPosition += transform.position;
                NavMesh.SamplePosition(rndPosition, out hit, range, NavMesh.AllAreas);
                if (Physics.Raycast(new Vector3(hit.position.x, 60f, hit.position.z), Vector3.down,
                    out hitResult, 200f, groundAndWaterMask, QueryTriggerInteraction.Ignore))
                {
                    int layer = hitResult.transform.gameObject.layer;
                    if (groundMask == (groundMask | 1 << layer))
                    {

                        // Breaking leaves the accepted sample in hit for the return below.
                        break;
                    }
                }
            }

                
            return hit.hit ? hit.position : transform.position;
            
        }


        private IEnumerator Attacking()
        {

            yield return new WaitForSeconds(1.5f);
            SetState(State.Idle);
        }

        protected virtual IEnumerator Death()
        {
            yield return new WaitForSeconds(20f);

            spawner.ReturnInPull(this);
        }


        /// <summary>
        /// Hits are ignored once the bot is dead, so xp, score and the kill count are granted only
        /// on the hit that crosses zero.
        /// </summary>
        public void GetHit(IDamagable damager, float damage)
        {
            if (!Dead)
            {
                // While the bot is calm, the current damager becomes the target. For example, if A
                // hits the calm bot, A becomes the enemy and aggression turns on; a later hit by B
                // leaves A as the enemy.
                if (enemy == null || !currentAgressiveness)
                    enemy = damager;

                CurrHealth -= damage;
                spawner.popup.Show(transform.position + Vector3.up, damage.ToString(), Color.red, 2f, 0f);
                // This is set before the death check, so the bot counts as aggressive even on the
                // killing blow.
                currentAgressiveness = true;
                if (Dead)
                {
                    // soundOnDie and soundOnGetHit each need at least one entry, because the index
                    // is drawn from 0 to Length - 1.
                    SoundController.Instance.Play(soundOnDie[UnityEngine.Random.Range(0, soundOnDie.Length)], UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
                    SetState(State.Death);

                    GameState.instance.AddXpToPlayer(xp);
                    spawner.popup.ShowXp(transform.position + Vector3.up * 2, xp.ToString(), 2f, 0f);
                    GameState.instance.AddScores(15);
                    GameState.instance.AddBotKilled(gameObject.name);
                    return;
                }
                else
                {
                    SoundController.Instance.Play(soundOnGetHit[UnityEngine.Random.Range(0, soundOnGetHit.Length)], UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
                }


            }
        }

        private void Attack(float damage)
        {
            spawner.popup.Show(enemy.Position.position + Vector3.up, damage.ToString(), Color.red, 2f);
            // The bot passes itself as the damager, so another animal bot hit this way can take it
            // as its enemy.
            enemy.GetHit(this, damage);
            StartCoroutine(PlaySound());
        }


        private IEnumerator PlaySound()
        {
            yield return new WaitForSeconds(0.8f);
            SoundController.Instance.Play(ATTACK_SND, UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
        }

        /// <summary>
        /// Attack and Attacking split the one-time attack actions from the waiting state that
        /// Update checks.
        /// </summary>
        private enum State
        {
            Idle,
            Move,
            Attack,
            Death,
			Pursue,
			Attacking
        }
    }
}
