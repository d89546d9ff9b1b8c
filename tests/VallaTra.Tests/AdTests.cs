using Example;
using UnityEngine;
using UnityEngine.UI;
using Vallatra.Ad;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Menu.Upgrades;
using VallaTra.Rewards;
using Xunit;

namespace VallaTra.Tests
{
    /// <summary>Rewarded videos: a reward button click pays 40 coins times the economy upgrade level (at least 1).</summary>
    public class AdTests
    {
        [Theory]
        [InlineData(0, 40)] // a level under 1 counts as 1
        [InlineData(2, 80)]
        public void UpgradeShopRewardButtonPaysByEconomyLevel(int economyLevel, int paid)
        {
            World.Start();
            GameScene game = Scenes.BuildGame();
            GameData data = game.gameData;
            data.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel = economyLevel;
            Host.RunFrame();
            game.upgradeOpenButton.onClick.Invoke();

            game.upgradeRewardButton.onClick.Invoke();

            Assert.Equal(paid, data.moneyData.Money);
        }

        [Fact]
        public void RewardControllerButtonPaysAndSaves()
        {
            string folder = World.Start();
            World.LoadGameData();
            var go = new GameObject("Rewards");
            go.SetActive(false);
            var buttons = new[] { NewRewardButton("Video 1"), NewRewardButton("Video 2") };
            Scenes.Set(go.AddComponent<RewardController>(), "buttons", buttons);
            go.SetActive(true);
            Host.RunFrame();

            buttons[1].GetComponent<Button>().onClick.Invoke();

            Host.Reset();
            Host.SetPersistentDataPath(folder);
            Assert.Equal(40, World.LoadGameData().moneyData.Money);
        }

        private static RewardVideoButton NewRewardButton(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<Button>();
            return go.AddComponent<RewardVideoButton>();
        }
    }
}
