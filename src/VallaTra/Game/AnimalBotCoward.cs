/*
 * Drives a pooled animal that wanders the NavMesh and, once it has been hit, flees whenever its
 * attacker comes within attack range. Update chooses between Move and RunAway each frame. RunAway
 * sets a fast random destination and passes to RunningAway, whose 5 second coroutine returns the
 * bot to Idle so that Update can decide again. GetHit records the first hitter as enemy, turns on
 * currentCowardice, and on the killing blow enters Death and pays out xp and score. OnEnable
 * resets health, target and cowardice on every activation and, one frame later, puts the agent
 * back onto the NavMesh if needed.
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
    public class AnimalBotCoward : AnimalBotBase, IDamagable
    {
        [SerializeField] private LayerMask groundMask;
        [SerializeField] private float speed;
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
        /// Set by the first hit and cleared only in OnEnable, so a hurt bot keeps fleeing from its
        /// attacker for the rest of this life.
        /// </summary>
        private bool currentCowardice;

        private EatableBot eatableBot;

        private int groundAndWaterMask;

        private State currentState;
        /// <summary>
        /// Target to flee from. On a reused bot it stays null until something hits it.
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

        public bool Dead { get { return CurrHealth <= 0; } }

        public bool IsDead { get { return CurrHealth <= 0; } }

        public Transform Position { get { return transform; } }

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
        /// Unlike AnimalBot, this bot reads the agent from its own object rather than from its
        /// children.
        /// </summary>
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
            // On a first life the target is the player. A reused bot never gets it back, because
            // Start does not run again and OnEnable clears it.
            enemy = FindObjectOfType<Player>();

            groundAndWaterMask = waterMask | groundMask;
        }

        /// <summary>
        /// Runs on every activation, including return from the pool, and runs before Start on the
        /// first activation.
        /// </summary>
        private void OnEnable()
        {
            CurrHealth = health;
            enemy = null;
            currentCowardice = false;

            StartCoroutine(EnableAgent());
        }

        /// <summary>
        /// The one-frame wait lets Start assign agent on a first activation before this code
        /// touches it.
        /// </summary>
        private IEnumerator EnableAgent()
        {
            yield return null;
            agent.updatePosition = true;
            // A bot placed off the mesh is warped to the nearest NavMesh point within 30 units. A
            // finite hit distance is taken as a found point; otherwise the agent is left where it
            // is.
            if(!agent.isOnNavMesh)
            {
                NavMeshHit hit;
                NavMesh.SamplePosition(transform.position, out hit, 30, NavMesh.AllAreas);
                if (!float.IsInfinity(hit.distance))
                {
                    agent.Warp(hit.position);
                }
            }
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// The flee check uses the attack range, not the pursue range. For example, with an
        /// attackRangeDist of 5, a hurt bot flees when its attacker is closer than 5 units (a
        /// squared distance under 25). Farther away, or before any hit, it wanders.
        /// </summary>
        private void Update()
        {
            if (Dead) { return; }

                if (enemy != null && IsInAttackRange() && currentCowardice)
                {
                    // While a 5 second run is in progress, Update leaves the state alone.
                    if (currentState == State.RunningAway) { return; }

                    SetState(State.RunAway);
                }
            else
                {
                    // This branch is also taken when enemy is null, and the short-circuit keeps
                    // IsInAttackRange from running without a target.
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

        /// <summary>
        /// Succeeds only when the timer reports Ready, and resets the timer in the same call.
        /// </summary>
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
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh && agent.remainingDistance < 4f)
                    {
                        // Wander points are drawn within 30 units and refreshed once the agent is
                        // within 4 units of the current one.
                        agent.SetDestination(FindNewDestination(30f));
                    }

                    return;
                case State.RunAway:
                    agent.isStopped = false;
                    // Fleeing runs at three times the configured speed toward a random ground
                    // point up to 100 units away. The direction is not chosen relative to the
                    // enemy.
                    agent.speed = speed * 3f;

                    animator.SetFloat(animSpeed, agent.velocity.magnitude);
                    if (agent.isActiveAndEnabled && agent.isOnNavMesh)
                        agent.SetDestination(FindNewDestination(100f));
                    // RunAway is a one-shot entry that passes straight to RunningAway, the state
                    // Update waits on.
                    SetState(State.RunningAway);
                    return;
                case State.RunningAway:
                    StartCoroutine(CowardBotRun());
                    return;
                case State.Death:
                    agent.isStopped = true;
                    agent.speed = 0f;
                    animator.SetTrigger(animDeath);
                    if (eatableBot != null)
                    {
                        eatableBot.Dead();
                    }
                    // Death is virtual; AnimalBotCowardQuest replaces the 20 second pooled return
                    // with deactivation.
                    StartCoroutine(Death());
                    return;
                default:
                    return;
            }

        }

        /// <summary>
        /// After 5 seconds this sets Idle, and the next Update checks the distance again. A bot
        /// still near its attacker therefore sets off again toward a new random point.
        /// </summary>
        private IEnumerator CowardBotRun()
        {
            yield return new WaitForSeconds(5f);
            SetState(State.Idle);
        }

        /// <summary>
        /// Same sampling as the wander search: a random NavMesh point checked by a downward raycast
        /// to lie on ground rather than water. It makes one try plus five retries and falls back to
        /// the last sample, or to its own position when that sample found no NavMesh.
        /// </summary>
        private Vector3 FindNewDestination(float range)
        {
            Vector3 rndPosition = UnityEngine.Random.onUnitSphere * range;
            rndPosition += transform.position;
            NavMeshHit hit;
            NavMesh.SamplePosition(rndPosition, out hit, range, NavMesh.AllAreas);
            
          if(Physics.Raycast(new Vector3(hit.position.x, 60f, hit.position.z), Vector3.down,
                out RaycastHit hitResult, 200f, groundAndWaterMask, QueryTriggerInteraction.Ignore))
            {
                int layer = hitResult.transform.gameObject.layer;
                // The point passes only if the hit layer's bit is set in groundMask. For example,
                // with a groundMask of 256 (layer 8), a hit on layer 4 gives 272, which differs,
                // so the point is rejected.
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

        /// <summary>
        /// Death is protected virtual so that a subclass can replace it. If Eaten runs during the
        /// 20 second wait, StopAllCoroutines cancels this return.
        /// </summary>
        protected virtual IEnumerator Death()
        {
            yield return new WaitForSeconds(20f);

            spawner.ReturnInPull(this);
        }


        /// <summary>
        /// currentCowardice is set before the death check, so even a killing blow turns it on. Only
        /// the first hitter becomes the enemy, and later attackers do not replace it.
        /// </summary>
        public void GetHit(IDamagable damager, float damage)
        {
            if (!Dead)
            {
                if (enemy == null)
                    enemy = damager;

                CurrHealth -= damage;
                spawner.popup.Show(transform.position + Vector3.up, damage.ToString(), Color.red, 2f);
                currentCowardice = true;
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

        /// <summary>
        /// Shows the damage over the target, applies it with this bot as the damager, and plays the
        /// attack sound 0.8 seconds later.
        /// </summary>
        private void Attack(float damage)
        {
            spawner.popup.Show(enemy.Position.position + Vector3.up, damage.ToString(), Color.red, 2f);
            enemy.GetHit(this, damage);
            StartCoroutine(PlaySound());
        }


        private IEnumerator PlaySound()
        {
            yield return new WaitForSeconds(0.8f);
            SoundController.Instance.Play(ATTACK_SND, UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
        }

        /// <summary>
        /// RunAway and RunningAway split the one-time flee setup from the waiting state that Update
        /// checks.
        /// </summary>
        private enum State
        {
            Idle,
            Move,
            Death,
            RunAway,
            RunningAway,
        }
    }
}
