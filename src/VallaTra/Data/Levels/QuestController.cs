/*
 * Runs the quest cycle in a scene. A QuestGiver trigger calls PlayerNearQuestGiver, which picks
 * the least-started level and asks QuestGUIController to propose it. Accepting comes back through
 * StartQuest, which listens to the level, hides the other givers and spawns the level's prefabs
 * for the quest arrow. GameState's Win, Dead and Lose events are routed to the GUI, whose lose
 * paths call FinishQuest to destroy the spawned objects and bring the givers back. A non-null
 * currentQuest marks a running quest and blocks new proposals.
 */
using System.Collections.Generic;
using System.Linq;
using Vallatra.Ad;
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels {
    public class QuestController : MonoBehaviour {
        [SerializeField]
        private QuestGUIController questGUI;

        [SerializeField]
        private QuestArrow questArrow;

        Level[] levels;

        QuestGiver[] questGivers;

        QuestGiver currentQuestGiver;

        List<GameObject> instantiatedQuestObjects;

        Level currentQuest;

        void Start() {
            instantiatedQuestObjects = new List<GameObject>();
            levels = Singleton<GameData>.Instance.levelData.levels;
            // FindObjectsOfType returns only active objects, so givers that are inactive at Start
            // are never managed here.
            questGivers = FindObjectsOfType<QuestGiver>();
            GameState.instance.Win += WinQuest;
            GameState.instance.Dead += LoseQuest;
            GameState.instance.Lose += LoseQuestWithMessage;

        }

        private void OnDestroy() {
            GameState.instance.Win -= WinQuest;
            GameState.instance.Dead -= LoseQuest;
            GameState.instance.Lose -= LoseQuestWithMessage;
            // Unhooks the running quest so a destroyed controller gets no more InfoChanged calls.
            if (currentQuest != null) {
                currentQuest.InfoChanged -= CurrentQuest_InfoChanged;
                currentQuest.Unlisten();
            }
        }

        private void LoseQuestWithMessage() {
            questGUI.LoseMessage(this, currentQuest);
        }

        private void LoseQuest() {
            questGUI.Lose(this, currentQuest);
        }

        private void WinQuest() {
            questGUI.Win(this, currentQuest);
        }

        /// <summary>
        /// Works with no quest running too, since the quest steps are guarded by null checks;
        /// Unlisten comes after the spawned objects and arrow are gone, and the givers come back
        /// last.
        /// </summary>
        public void FinishQuest() {
            if (currentQuest != null) {
                currentQuest.InfoChanged -= CurrentQuest_InfoChanged;
            }
            if (instantiatedQuestObjects != null) {
                for (int i = 0; i < instantiatedQuestObjects.Count; i++) {
                    Destroy(instantiatedQuestObjects[i]);
                }
                instantiatedQuestObjects.Clear();
            }
            questArrow.Disable();
            if (currentQuest != null) {
                currentQuest.Unlisten();
            }
            currentQuest = null;
            EnableAllQuestGiversFarFromPlayer();
        }

        /// <summary>
        /// Sets Active true on every giver, but only switches the GameObject back on for givers
        /// more than 30 units from the player; nearer ones keep their current state, so a nearby
        /// giver hidden by StartQuest stays hidden.
        /// </summary>
        private void EnableAllQuestGiversFarFromPlayer() {
            var player = GameState.instance.player.transform;
            for (int i = 0; i < questGivers.Length; i++) {
                if (Vector3.Distance(player.position, questGivers[i].transform.position) > 30) {
                    questGivers[i].gameObject.SetActive(true);
                }
                questGivers[i].Active = true;
            }
        }

        /// <summary>
        /// Hides every other giver's GameObject; the current giver stays visible, but Active =
        /// false turns off its trigger, billboard and glow. giver is non-null because
        /// PlayerNearQuestGiver sets currentQuestGiver before any proposal can be accepted.
        /// </summary>
        private void DisabelAllQuestGiversExcept(QuestGiver giver) {
            for (int i = 0; i < questGivers.Length; i++) {
                if (questGivers[i] != giver)
                    questGivers[i].gameObject.SetActive(false);
            }
            giver.Active = false;
        }

        internal void PlayerNearQuestGiver(QuestGiver questGiver) {
            // A running quest blocks new proposals, so passing a giver mid-quest does nothing
            // here.
            if (currentQuest != null)
                return;
            currentQuestGiver = questGiver;
            var availableQuests = ChooseLevel();
            questGUI.ProposeToCompleteQuest(this, availableQuests, questGiver.giverCamera);
        }

        /// <summary>
        /// Picks uniformly among the levels started the fewest times and counts the pick as started
        /// at proposal time, so a declined proposal still counts. Example: startedTimes {2, 1, 1,
        /// 3} gives minVal 1 and candidates at indexes 1 and 2; the chosen one goes to 2. levels
        /// must hold at least one entry, or the index into availableLevels fails.
        /// </summary>
        private Level ChooseLevel() {
            int minVal = int.MaxValue;
            for (int i = 0; i < levels.Length; i++) {
                if (levels[i].startedTimes < minVal) {
                    minVal = levels[i].startedTimes;
                }
            }
            Level[] availableLevels = levels.Where(i => i.startedTimes == minVal).ToArray();
            var level = availableLevels[Random.Range(0, availableLevels.Length)];
            level.startedTimes++;
            return level;
        }

        internal void StartQuest(Level quest) {
            Singleton<HeyzapAd>.Instance.ShowInterstitial();
            currentQuest = quest;
            currentQuest.Listen(GameState.instance);
            currentQuest.InfoChanged += CurrentQuest_InfoChanged;
            // Fires the handler once by hand so the mission text shows the level info right away,
            // before any change event.
            CurrentQuest_InfoChanged();
            DisabelAllQuestGiversExcept(currentQuestGiver);
            instantiatedQuestObjects.Clear();
            if (quest.levelPrefabs != null && quest.levelPrefabs.Length > 0) {
                for (int i = 0; i < quest.levelPrefabs.Length; i++) {
                    instantiatedQuestObjects.Add(Instantiate(quest.levelPrefabs[i]));
                }
            }
            // The arrow gets its own copy of the list, so the Clear in FinishQuest does not empty
            // what the arrow holds.
            questArrow.Enable(new List<GameObject>(instantiatedQuestObjects));
        }

        private void CurrentQuest_InfoChanged() {
            if (currentQuest != null) {
                questGUI.RefreshQuestInfo(currentQuest);
            }
        }
    }
}
