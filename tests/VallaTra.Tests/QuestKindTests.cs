/*
 * Quest components of the game scene are checked by starting a game with World.StartGame,
 * accepting a level with World.AcceptQuest or placing hand-built trigger objects, and moving the
 * player with World.MoveTo. Each fact then reads the results: the mission text, the win and lose
 * windows, popups, checkpoint activity and the animal's gait speeds. Trigger objects come from the
 * local Trigger helper, and the quest component is added to them afterwards. Most facts end by
 * asserting that Host.Exceptions stayed empty over every frame they ran.
 */
using System.Linq;
using Example;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Data.Levels;
using VallaTra.Game;
using Xunit;

namespace VallaTra.Tests
{
    /// <summary>
    /// The reach-point and race quests of the game scene, and the quest props a level's objects may hold.
    /// </summary>
    public class QuestKindTests
    {
        /// <summary>
        /// Creates an active object at position with a trigger BoxCollider whose edge is size on
        /// each axis, so the default 2 reaches one unit either side of the centre. The quest
        /// component is added by the caller afterwards, when the collider already exists.
        /// </summary>
        private static GameObject Trigger(string name, Vector3 position, float size = 2)
        {
            var go = new GameObject(name);
            go.transform.position = position;
            var box = go.AddComponent<BoxCollider>();
            box.size = Vector3.one * size;
            box.isTrigger = true;
            return go;
        }

        [Fact]
        public void ReachPointQuestIsWonAtThePointAndOnlyThere()
        {
            GameScene game = World.StartGame();
            World.AcceptQuest<LevelReachPoint>(game);
            Assert.Equal("Reach the marked place", game.missionText.text);
            QuestPointReached point = Object.FindObjectOfType<QuestPointReached>();

            // Only a Player-tagged body counts.
            var wolf = new GameObject("Wolf").AddComponent<BoxCollider>();
            // The bare BoxCollider has no Player tag, so standing on the point must leave the win
            // window shut.
            World.MoveTo(wolf, point.transform.position);
            Assert.False(game.winWindow.activeSelf);

            World.MoveTo(game.player, point.transform.position);
            Assert.True(game.winWindow.activeSelf);
            game.winContinueButton.onClick.Invoke();
            Host.RunFrame();
            // Unity's overloaded == is true for a destroyed object, so this checks that Continue
            // destroyed the point.
            Assert.True(point == null);
            Assert.True(game.questGivers[1].gameObject.activeSelf);

            // The next quest (scores) is not ended by a reached point, the reach quest having let go;
            // a QuestFinish trigger ends whatever quest runs.
            World.AcceptQuest<LevelScores>(game);
            // The player crosses the point at z -20 before the finish at z -40, which shows that
            // the point no longer ends a quest it did not start, while QuestFinish ends the scores
            // quest.
            Trigger("Point", new Vector3(0, 0, -20)).AddComponent<QuestPointReached>();
            Trigger("Finish", new Vector3(0, 0, -40)).AddComponent<QuestFinish>();
            World.MoveTo(game.player, new Vector3(0, 0, -20));
            Assert.False(game.winWindow.activeSelf);
            Assert.Equal("Scores: 0/5", game.missionText.text);
            World.MoveTo(game.player, new Vector3(0, 0, -40));
            Assert.True(game.winWindow.activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void RaceHoldsInputThroughTheCountdownAndIsWonThroughTheCheckpointsInOrder()
        {
            GameScene game = World.StartGame();
            World.AcceptQuest<LevelRace>(game);
            RaceQuest race = Object.FindObjectOfType<RaceQuest>();
            var input = game.player.GetComponent<MalbersInput>();
            Assert.Equal("Win the race", game.missionText.text);
            // Accepting the race places the player at the start and disables MalbersInput until
            // the countdown ends; only the first of the three checkpoints is active.
            Assert.Equal(new Vector3(0, 0, -20), game.player.transform.position);
            Assert.False(input.enabled);
            Assert.Equal("3", race.countdownText.text);
            Assert.Equal(new[] { true, false, false }, race.points.Select(p => p.gameObject.activeSelf));

            // Input is still off at 2.9 s and on by 3.1 s, when "Go!" shows, so the countdown ends
            // between those times; a further second hides its text.
            Host.RunSeconds(2.9f);
            Assert.False(input.enabled);
            Host.RunSeconds(0.2f);
            Assert.True(input.enabled);
            Assert.Equal("Go!", race.countdownText.text);
            Host.RunSeconds(1);
            Assert.False(race.countdownText.gameObject.activeSelf);

            // A later checkpoint is shut until its turn.
            World.MoveTo(game.player, race.points[2].transform.position);
            // Reaching the third checkpoint out of turn finds it inactive, so nothing is counted.
            Assert.False(race.points[2].gameObject.activeSelf);
            // Each checkpoint reached in order turns itself off and the next on, leaving only the
            // last active until the player touches it.
            foreach (RacePoint point in race.points.Take(2))
            {
                World.MoveTo(game.player, point.transform.position);
            }
            Assert.Equal(new[] { false, false, true }, race.points.Select(p => p.gameObject.activeSelf));
            Assert.False(game.winWindow.activeSelf);
            World.MoveTo(game.player, race.points[2].transform.position);
            Assert.True(game.winWindow.activeSelf);
            Assert.False(game.loseWindow.activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void RaceIsLostWhenTheContestantArrivesFirst()
        {
            GameScene game = World.StartGame();
            World.AcceptQuest<LevelRace>(game);
            RaceQuest race = Object.FindObjectOfType<RaceQuest>();
            // The race starts after 3.5 s stepped at 0.1 s, and the player takes only the first
            // checkpoint. The lose window is still shut at 15.5 s after acceptance and open by
            // 25.5 s, so the contestant finishes between the two.
            Host.RunSeconds(3.5f, 0.1f);
            World.MoveTo(game.player, race.points[0].transform.position);
            Host.RunSeconds(12, 0.1f);
            Assert.False(game.loseWindow.activeSelf);

            Host.RunSeconds(10, 0.1f);
            Assert.True(game.loseWindow.activeSelf);
            Assert.Equal("Someone was faster. You lost the race!", game.loseText.text);
            Assert.False(game.winWindow.activeSelf);
            // Losing destroys the RaceQuest and re-enables the second quest giver, as winning did
            // in the reach-point fact.
            Assert.True(race == null);
            Assert.True(game.questGivers[1].gameObject.activeSelf);
        }

        [Fact]
        public void DestroyerOnTheHeadKnocksAQuestItemOnce()
        {
            GameScene game = World.StartGame();
            World.AcceptQuest<LevelScores>(game);
            // The head trigger is only 0.2 units wide, so it reaches an item only when the player
            // stands right at it.
            var destroyer = Trigger("Destroyer", Vector3.zero, 0.2f);
            destroyer.tag = "Destroyer";
            destroyer.AddComponent<QuestDestroyer>();
            // Adding QuestDestroyer puts its object under a transform named Head, so the trigger
            // moves with the player's head.
            Assert.Equal("Head", destroyer.transform.parent.name);
            var log = Trigger("Log", new Vector3(10, 0, 0), 1);
            // The DefaultArrowTarget lets the fact check that a knock deactivates the item as a
            // target.
            Scenes.Set(log.AddComponent<QuestDestroyItem>(), "soundOnCollect", "chpok");
            var target = log.AddComponent<DefaultArrowTarget>();

            // The body touches it first: only the head knocks.
            World.MoveTo(game.player, new Vector3(10, 0, -0.9f));
            // At z -0.9 the body overlaps the 1-unit log but the small head trigger does not, so
            // the score stays at 0.
            Assert.Equal("Scores: 0/5", game.missionText.text);
            World.MoveTo(game.player, new Vector3(10, 0, 0));
            // The head hit adds one score, clears IsActive on the target and shows a "+1" popup.
            Assert.Equal("Scores: 1/5", game.missionText.text);
            Assert.False(target.IsActive);
            Assert.Contains(game.popup.GetComponentsInChildren<Text>(), t => t.text == "+1");

            // It flies off; the head catching it again does not count it again.
            Host.RunFrames(10);
            // Ten frames later the log is above y 2, which shows that the hit launches it.
            Assert.True(log.transform.position.y > 2);
            World.MoveTo(game.player, log.transform.position);
            // Catching the flying log with the head again does not raise the score, so each item
            // counts once.
            Assert.Equal("Scores: 1/5", game.missionText.text);
            Host.RunSeconds(3);
            // Three seconds after the knock the log is deactivated.
            Assert.False(log.activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void EnergyPickupRefillsEnergyOnce()
        {
            GameScene game = World.StartGame();
            var pickup = Trigger("Energy", new Vector3(10, 0, 0));
            pickup.AddComponent<RestoreEnergy>();
            // One frame runs with the pickup in place before energy is lowered to 3.
            Host.RunFrame();
            game.player.Energy = 3;

            World.MoveTo(game.player, new Vector3(10, 0, 0));
            // Entering the pickup fills energy to MaxEnergy, fills the bar, shows the popup and
            // deactivates the pickup.
            Assert.Equal(game.player.MaxEnergy, game.player.Energy);
            Assert.Equal(1f, game.energyImage.fillAmount);
            Assert.Contains(game.popup.GetComponentsInChildren<Text>(), t => t.text == "Energy restored!");
            Assert.False(pickup.activeSelf);

            game.player.Energy = 3;
            World.MoveTo(game.player, Vector3.zero);
            // Leaving and coming back finds no pickup, so energy stays at 3.
            World.MoveTo(game.player, new Vector3(10, 0, 0));
            Assert.Equal(3f, game.player.Energy);
        }

        [Fact]
        public void SpeedZonesChangeTheGaitSpeedsWhileTheyAreThere()
        {
            GameScene game = World.StartGame();
            Animal animal = game.animal;
            // The four gait speeds are given different values so that each modifier's change and
            // its undoing can be told apart.
            animal.walkSpeed.animator = 1;
            animal.trotSpeed.animator = 1.2f;
            animal.runSpeed.animator = 1.5f;
            animal.swimSpeed.animator = 0.8f;

            var water = new GameObject("Water");
            // SwimModifier on an active object sets swim speed to 3.3 at once; deactivating its
            // object puts back the 0.8 set above.
            water.AddComponent<SwimModifier>();
            Assert.Equal(3.3f, animal.swimSpeed.animator);
            water.SetActive(false);
            Assert.Equal(0.8f, animal.swimSpeed.animator);

            // A zone among the scores quest's objects: on while the quest runs, gone with it.
            var zone = new GameObject("Mud");
            // The zone stays inactive while WalkModifier is added. It is then kept as a prefab and
            // appended to the scores level's levelPrefabs, so it comes with that quest.
            zone.SetActive(false);
            zone.AddComponent<WalkModifier>();
            Host.KeepAsPrefab(zone).SetActive(true);
            Level scores = game.gameData.levelData.levels.OfType<LevelScores>().Single();
            scores.levelPrefabs = scores.levelPrefabs.Append(zone).ToArray();
            World.AcceptQuest<LevelScores>(game);
            // While the scores quest runs, all four gaits, swim included, read 2.2.
            Assert.Equal(new[] { 2.2f, 2.2f, 2.2f, 2.2f },
                new[] { animal.walkSpeed.animator, animal.trotSpeed.animator, animal.runSpeed.animator, animal.swimSpeed.animator });

            // Finishing the level and pressing Continue puts all four speeds back to the values
            // set above.
            game.gameState.LevelFinished();
            game.winContinueButton.onClick.Invoke();
            Host.RunFrame();
            Assert.Equal(new[] { 1f, 1.2f, 1.5f, 0.8f },
                new[] { animal.walkSpeed.animator, animal.trotSpeed.animator, animal.runSpeed.animator, animal.swimSpeed.animator });
        }

        [Fact]
        public void DropCanvasShowsInItsZoneAndDropsAnItemOnTheGround()
        {
            GameScene game = World.StartGame();
            World.AcceptQuest<LevelScores>(game);
            var nut = new GameObject("Nut");
            Host.KeepAsPrefab(nut);
            var canvas = new GameObject("Drop Canvas").AddComponent<QuestCanvasInstantiate>();
            canvas.button = new GameObject("Drop").AddComponent<Button>();
            canvas.buttonText = new GameObject("Label").AddComponent<Text>();
            canvas.soundOnInstantiate = "chpok";
            canvas.localizationText = "scores";
            // A mask of 1 holds only layer 0; with it the drop finds ground, and later the mask of
            // 0 finds none.
            canvas.mask = 1;
            canvas.instantiateObj = nut;
            // A 4-unit trigger at x 10 gets the canvas through its private canvas field; one frame
            // later the canvas is hidden until the player enters.
            Scenes.Set(Trigger("Nut Tree", new Vector3(10, 0, 0), 4).AddComponent<QuestOnTriggerActivateObject>(), "canvas", canvas);
            Host.RunFrame();
            Assert.False(canvas.gameObject.activeSelf);

            World.MoveTo(game.player, new Vector3(10, 0, 0));
            Assert.True(canvas.gameObject.activeSelf);
            canvas.button.onClick.Invoke();
            Host.RunFrame();
            GameObject dropped = GameObject.Find("Nut(Clone)");
            // The clone lands within 2.5 units of the player and counts as one score for the
            // running quest.
            Assert.True(Vector3.Distance(dropped.transform.position, game.player.transform.position) < 2.5f);
            Assert.Equal("Scores: 1/5", game.missionText.text);

            // No ground on the mask: nothing is dropped or counted.
            canvas.mask = 0;
            // With mask 0 the click drops nothing, and the score stays at 1.
            canvas.button.onClick.Invoke();
            Assert.Equal("Scores: 1/5", game.missionText.text);

            World.MoveTo(game.player, Vector3.zero);
            // Leaving the trigger hides the canvas again.
            Assert.False(canvas.gameObject.activeSelf);
            Assert.Empty(Host.Exceptions);
        }
    }
}
