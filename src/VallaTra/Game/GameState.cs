using System;
using MalbersAnimations;
using UnityEngine;
using VallaTra.Data.Levels;
using VallaTra.Skills;

namespace VallaTra.Game
{
    /// <summary>
    /// The hub of a running game: the scene's player and controllers, the score total, and the
    /// events of the running quest. A quest starts, for this class, when its level's Listen
    /// subscribes here; from then on its count starts at 0 and its end (win, lose, death or time
    /// up) is raised once.
    /// </summary>
    public class GameState : MonoBehaviour
    {
        public static GameState instance;

        public Player player;
        public FoodController foodController;
        public QuestController questController;
        public AttackTrigger playerAttackTrigger1;
        public AttackTrigger playerAttackTrigger2;
        public AttackTrigger playerAttackTrigger3;
        [SerializeField]
        private HUDController hud;
        [SerializeField]
        private SkillController skillController;

        public event Action Win;
        public event Action Dead;
        public event Action Lose;
        public event Action<int> ScoresChanged;
        public event Action<string> BotKill;

        private event Action pointReached;
        private event Action<int> levelScoresChanged;

        private bool questRunning;
        private int levelScores;
        private float timeUpAt;

        /// <summary>
        /// The game's total; GUIComboCounter adds to it. Setting it raises nothing.
        /// </summary>
        public int Scores { get; set; }

        public event Action PointReached
        {
            add
            {
                QuestListening(value);
                pointReached += value;
            }
            remove { pointReached -= value; }
        }

        public event Action<int> LevelScoresChanged
        {
            add
            {
                QuestListening(value);
                levelScoresChanged += value;
            }
            remove { levelScoresChanged -= value; }
        }

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Other subscribers (the HUD) start nothing. A timer belongs to the quest that starts it.
        /// </summary>
        private void QuestListening(Delegate handler)
        {
            if (handler.Target is Level)
            {
                questRunning = true;
                levelScores = 0;
                timeUpAt = float.MaxValue;
            }
        }

        /// <summary>
        /// True once per quest: the first end wins and later calls do nothing.
        /// </summary>
        private bool EndQuest()
        {
            if (!questRunning)
            {
                return false;
            }
            questRunning = false;
            return true;
        }

        public void AddScores(int scores)
        {
            ScoresChanged?.Invoke(scores);
        }

        public void AddXpToPlayer(int xp)
        {
            skillController.AddXpToPlayer(xp);
        }

        public void GotItem(string itemName)
        {
            levelScores++;
            levelScoresChanged?.Invoke(levelScores);
        }

        public void AddBotKilled(string botName)
        {
            levelScores++;
            BotKill?.Invoke(botName);
            levelScoresChanged?.Invoke(levelScores);
        }

        public void PlayerReachedPoint()
        {
            pointReached?.Invoke();
        }

        public void LevelFinished()
        {
            if (EndQuest())
            {
                Win?.Invoke();
            }
        }

        public void LoseQuest()
        {
            if (EndQuest())
            {
                Lose?.Invoke();
            }
        }

        public void CharDied()
        {
            if (EndQuest())
            {
                Dead?.Invoke();
            }
        }

        /// <summary>
        /// The HUD counts down in whole seconds, so its TimeIsUp comes no earlier than the given
        /// time; one left over from an earlier quest comes before that, or while no quest runs,
        /// and is ignored. The flag is not used.
        /// </summary>
        public void StartTimer(float time, bool flag)
        {
            timeUpAt = Time.time + time - 0.5f;
            hud.StartTimer(time);
        }

        public void TimeIsUp()
        {
            if (Time.time >= timeUpAt)
            {
                LoseQuest();
            }
        }
    }
}
