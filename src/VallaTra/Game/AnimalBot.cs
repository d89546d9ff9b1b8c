/*
 * Drives a pooled animal that wanders the NavMesh, chases and bites the IDamagable it targets, and
 * dies when its health reaches zero. Update picks a state each frame from the distance to enemy,
 * and SetState applies that state to the NavMeshAgent and the Animator. Short coroutines move the
 * bot from Attacking back to Idle and hand the corpse back to the spawner after a delay. GetHit
 * lowers health, takes the first hitter as enemy when none is set, and pays out xp and score on
 * the killing blow. OnEnable resets health and clears the target each time the pooled object comes
 * back.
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
    public class AnimalBot : AnimalBotBase, IDamagable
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

        /// <summary>
        /// Squared ranges let the per-frame distance checks compare sqrMagnitude without a square
        /// root; for example, an attackRangeDist of 3 is stored as 9.
        /// </summary>
        private float attackRangeSqrDist;
        private float pursueRangeSqrDist;
        private const string ATTACK_SND = "Attack_snd";

        private Animator animator;

        private int animSpeed;
        private int animDeath;
        private int animAttck;
        private EatableBot eatableBot;

        private int animRandAttck;

        private bool currentAgressiveness;

        private State currentState;
        /// <summary>
        /// Current target. On a reused bot it stays null until something hits it, and until then
        /// the bot only wanders.
        /// </summary>
        private IDamagable enemy;
        private int groundAndWaterMask;


        /// <summary>
        /// Removes the bot at once. StopAllCoroutines also cancels a pending Death wait, so that
        /// coroutine cannot call ReturnInPull a second time for the same object.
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

        /// <summary>
        /// Runs once per object, after its first OnEnable. The cached components, hashes and
        /// squared ranges are reused across pool cycles.
        /// </summary>
        private void Start()
        {
            agent = GetComponentInChildren<NavMeshAgent>();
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
            enemy = FindObjectOfType<Player>();

            // The ray in FindNewDestination uses this union, so water stops the ray instead of
            // letting it pass through to ground below.
            groundAndWaterMask = waterMask | groundMask;
        }

        /// <summary>
        /// Runs on every activation, including reuse from the pool. Start does not run again on
        /// reuse, so a recycled bot has no target until GetHit sets one.
        /// </summary>
        protected virtual void OnEnable()
        {
            CurrHealth = health;
            enemy = null;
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
        /// Runs every frame. If the target is in pursue range but outside attack range, the bot
        /// pursues. If it is in attack range and the timer is ready, the bot attacks. If it is in
        /// attack range but the timer is not ready, the state is left unchanged. With no target, or
        /// with the target out of range, the bot moves.
        /// </summary>
        private void Update()
        {
            if (Dead) { return; }

            bool inPursueRange = enemy != null && IsInPursueRange();

            if (enemy != null && inPursueRange)
            {
               bool inAttackRange = IsInAttackRange();
                // While an attack's 1.5 second lock runs, nothing else changes the state.
                if (currentState == State.Attacking) { return; }


                // CanAttack is only evaluated when the target is in attack range, because it
                // resets the timer as a side effect.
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
        /// so their bodies act as per-frame steering rather than one-time transitions.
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
                    // units of its current destination, so the bot does not retarget every frame.
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh && agent.remainingDistance < 4f)
                    {
                        agent.SetDestination(FindNewDestination(20f));
                    }
                    return;
                case State.Pursue:
                    agent.isStopped = false;
                    // Pursuit runs at twice the configured speed, and the destination follows the
                    // target's current position each frame.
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
                    // LookAt can pitch the body toward a target at a different height, so only the
                    // yaw is kept.
                    transform.rotation = Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f);
                    animator.SetTrigger(animAttck);
                    // Random.Range with ints excludes the upper bound, so the animator receives a
                    // value from 0 to 3.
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
        /// Picks a random NavMesh point within range whose ground, seen from above, is on
        /// groundMask and not water. It tries once, then up to five more times. If none pass, it
        /// returns the last sample anyway, or its own position when that sample found no NavMesh.
        /// </summary>
        private Vector3 FindNewDestination(float range)
        {
            // onUnitSphere points in any 3D direction, so the raw point is exactly range away but
            // may lie above or below the terrain. SamplePosition then snaps it to the nearest
            // NavMesh point within the same range.
            Vector3 rndPosition = UnityEngine.Random.onUnitSphere * range;
            rndPosition += transform.position;
            NavMeshHit hit;
            NavMesh.SamplePosition(rndPosition, out hit, range, NavMesh.AllAreas);

            // Casting from y = 60 downward for 200 units covers heights from 60 down to -140, and
            // the first ground or water collider hit decides.
            if (Physics.Raycast(new Vector3(hit.position.x, 60f, hit.position.z), Vector3.down,
                out RaycastHit hitResult, 200f, groundAndWaterMask, QueryTriggerInteraction.Ignore))
            {
                int layer = hitResult.transform.gameObject.layer;
                // This is true only when the hit layer's bit is already set in groundMask. For
                // example, with groundMask holding only layer 8 (256), a hit on layer 4 gives 256
                // | 16 = 272, which differs, so the point is rejected.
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
        /// by the hit that crosses zero.
        /// </summary>
        public void GetHit(IDamagable damager, float damage)
        {
            if (!Dead)
            {
                if (enemy == null)
                    enemy = damager;

                CurrHealth -= damage;
                spawner.popup.Show(transform.position + Vector3.up, damage.ToString(), Color.red, 2f);
                if (Dead)
                {
                    // soundOnDie and soundOnGetHit each need at least one entry, because the index
                    // is drawn from 0 to Length - 1.
                    SoundController.Instance.Play(soundOnDie[UnityEngine.Random.Range(0, soundOnDie.Length)], UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
                    SetState(State.Death);

                    GameState.instance.AddXpToPlayer(xp);
                    spawner.popup.ShowXp(transform.position + Vector3.up * 2, xp.ToString(), 2f);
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
        /// Attack and Attacking are split so the attack actions run once and Update can then wait
        /// on Attacking.
        /// </summary>
        private enum State
        {
            Idle,
            Move,
            Attack,
            Death,
            Pursue,
            Attacking,
        }
    }
}
