using System.Linq;
using Example;
using UnityEngine;
using VallaTra.Data.Levels;
using VallaTra.Game;
using Xunit;

namespace VallaTra.Tests
{
    /// <summary>
    /// The game scene of the start (Example.Scenes): quests through their givers and windows, a kill,
    /// the first launch, and the rules GameState keeps for them.
    /// </summary>
    public class GameTests
    {
        private static int Berries()
        {
            return UnityEngine.Object.FindObjectsOfType<QuestCollectItem>().Length;
        }

        private static void CollectBerries(GameScene game, int count)
        {
            foreach (QuestCollectItem berry in UnityEngine.Object.FindObjectsOfType<QuestCollectItem>().Take(count))
            {
                World.MoveTo(game.player, berry.transform.position);
            }
            World.MoveTo(game.player, Vector3.zero);
        }

        [Fact]
        public void QuestIsOfferedAcceptedAndWon()
        {
            GameScene game = World.StartGame();
            foreach (Level level in game.gameData.levelData.levels)
            {
                level.startedTimes = level is LevelScores ? 0 : 1;
            }

            World.MoveTo(game.player, game.questGivers[0].transform.position);
            Assert.True(game.questProposalWindow.activeSelf);
            Assert.Equal("Show me how strong you are: knock things over and hunt to earn scores!", game.questText.text);
            Assert.Equal(0f, Time.timeScale);

            game.acceptButton.onClick.Invoke();
            Host.RunFrame();
            Assert.False(game.questProposalWindow.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.Contains(Host.Log, line => line.Contains("interstitial"));
            Assert.Equal(5, Berries());
            Assert.False(game.questGivers[1].gameObject.activeSelf);
            Assert.Equal("Scores: 0/5", game.missionText.text);

            CollectBerries(game, 4);
            Assert.Equal("Scores: 4/5", game.missionText.text);
            Assert.False(game.winWindow.activeSelf);
            CollectBerries(game, 1);
            Assert.True(game.winWindow.activeSelf);
            Assert.Equal(0f, Time.timeScale);

            game.winContinueButton.onClick.Invoke();
            Host.RunFrame();
            Assert.False(game.winWindow.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, UnityEngine.Object.FindObjectsOfType<QuestCollectItem>(true).Length);
            Assert.True(game.questGivers[1].gameObject.activeSelf);
            Assert.True(game.questGivers.All(giver => giver.Active));

            // The next giver visit offers a quest again.
            World.MoveTo(game.player, game.questGivers[0].transform.position);
            Assert.True(game.questProposalWindow.activeSelf);
        }

        [Fact]
        public void TimedQuestIsLostWhenTimeIsUp()
        {
            GameScene game = World.StartGame();
            World.AcceptQuest<LevelScoresTime>(game);
            Assert.Equal(30, Berries());
            Host.RunSeconds(60, 0.25f);
            Assert.True(game.levelTimerText.gameObject.activeSelf);
            Assert.False(game.loseWindow.activeSelf);

            Host.RunSeconds(62, 0.25f);
            Assert.True(game.loseWindow.activeSelf);
            Assert.Equal("Quest failed!", game.loseText.text);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(0, Berries());
            Assert.True(game.questGivers[1].gameObject.activeSelf);

            game.loseContinueButton.onClick.Invoke();
            Assert.False(game.loseWindow.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void QuestEndsOnceAndTheNextStartsAfresh()
        {
            GameScene game = World.StartGame();
            World.AcceptQuest<LevelScoresTime>(game);
            CollectBerries(game, 2);
            Assert.Equal("Scores: 2/30", game.missionText.text);

            // Health falling to 0 through hits loses the quest, without a message.
            game.player.GetHit(null, game.player.Health);
            Host.RunFrame();
            Assert.True(game.player.IsDead);
            Assert.Equal(0, Berries());
            Assert.False(game.missionText.enabled);
            Assert.False(game.loseWindow.activeSelf);

            // With no quest running, the end calls do nothing.
            game.gameState.LevelFinished();
            game.gameState.LoseQuest();
            game.gameState.TimeIsUp();
            game.gameState.CharDied();
            Assert.False(game.winWindow.activeSelf);
            Assert.False(game.loseWindow.activeSelf);

            // The next quest counts from 0, and the last quest's countdown does not end it.
            World.AcceptQuest<LevelScores>(game);
            CollectBerries(game, 1);
            Assert.Equal("Scores: 1/5", game.missionText.text);
            Host.RunSeconds(125, 0.25f);
            Assert.False(game.loseWindow.activeSelf);
            Assert.Equal(4, Berries());

            // Counts past the goal call LevelFinished again; the quest is won once.
            CollectBerries(game, 4);
            Assert.True(game.winWindow.activeSelf);
            game.gameState.AddBotKilled("Wolf");
            game.winContinueButton.onClick.Invoke();
            game.gameState.LevelFinished();
            Assert.False(game.winWindow.activeSelf);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AnimalKilledByThePlayerGivesXpAndScores()
        {
            World.Start();
            GameScene game = Scenes.BuildGame();
            game.gameData.customiztionData.firstLaunch = false;
            Host.RunSeconds(3.5f);
            AnimalBot wolf = UnityEngine.Object.FindObjectOfType<AnimalBot>();
            Assert.NotNull(wolf);
            var hero = game.gameData.skillData.GetPlayerStats();
            Assert.Equal(0, hero.CurrentXp);

            // Strong enough to kill with one bite; the wolf is put where the attack triggers are.
            game.animal.attackStrength = 10;
            wolf.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(game.player.transform.position + new Vector3(0, 0, 1.5f));
            Host.RunFrame();

            Assert.True(wolf.IsDead);
            Assert.Equal(20, hero.CurrentXp);
            Assert.Equal(0.2f, game.xpBar.anchorMax.x, 3);
            Assert.Equal(15, game.gameState.Scores);
            Assert.Equal("15", game.scoresText.text);
        }

        // The next start of the game scene on the save in folder, run to past its first frame.
        private static GameScene StartAgain(string folder)
        {
            Host.Reset();
            Host.SetPersistentDataPath(folder);
            GameScene game = Scenes.BuildGame();
            Host.RunFrames(2);
            return game;
        }

        [Fact]
        public void FirstLaunchNameAndSexLeadIntoTheTutorialUntilItIsClosed()
        {
            string folder = World.Start();
            GameScene game = Scenes.BuildGame();
            game.animals.maxObjectCount = 0;
            Host.RunFrames(2);
            Assert.True(game.nameMenu.activeSelf);
            Assert.Equal(0f, Time.timeScale);

            game.nameInput.text = "Valla";
            game.startGameButton.onClick.Invoke();
            Assert.True(game.nameMenu.activeSelf);
            Assert.False(game.tutorialWindow.activeSelf);

            game.femaleButton.onClick.Invoke();
            game.startGameButton.onClick.Invoke();
            Assert.False(game.nameMenu.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(game.tutorialWindow.activeSelf);

            // Quit with the window open: the next start shows it again.
            Application.Quit();
            game = StartAgain(folder);
            Assert.False(game.nameMenu.activeSelf);
            Assert.True(game.tutorialWindow.activeSelf);

            game.tutorialCloseButton.onClick.Invoke();
            Assert.False(game.tutorialWindow.activeSelf);
            Assert.False(game.gameData.customiztionData.showTutorial);

            // The next start loads the save: no name step and no tutorial.
            game = StartAgain(folder);
            Assert.False(game.nameMenu.activeSelf);
            Assert.False(game.tutorialWindow.activeSelf);
            Assert.False(game.gameData.customiztionData.showTutorial);
            var hero = game.gameData.skillData.GetPlayerStats();
            Assert.Equal("Valla", hero.Name);
            Assert.Equal(VallaTra.Skills.SkillData.Gender.Female, hero.gender);
        }

        [Fact]
        public void PlayInTheMenuLoadsAndRunsTheGameScene()
        {
            World.Start();
            GameScene game = null;
            Host.RegisterScene("game", () => game = Scenes.BuildGame());
            MenuScene menu = Scenes.BuildMenu();
            Host.RunFrame();
            menu.playButton.onClick.Invoke();
            Assert.True(menu.loading.activeSelf);
            for (int i = 0; i < 100 && game == null; i++)
            {
                Host.RunFrame();
            }
            Assert.NotNull(game);
            Assert.True(menu.menu == null);

            Host.RunSeconds(3);
            Assert.Equal("0", game.coinLabel.text);
            Assert.Equal(1f, game.healthImage.fillAmount);
            Assert.Empty(Host.Exceptions);
        }
    }
}
