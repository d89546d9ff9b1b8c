using System.Reflection;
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
            GameData data = World.LoadGameData();
            data.upgradeData.GetUpgradeByName("economyUpgrName").CurrentUpgradeLevel = economyLevel;
            Button open;
            Button reward = BuildUpgradeShop(out open);
            Host.RunFrame();
            open.onClick.Invoke();

            reward.onClick.Invoke();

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
            Set(go.AddComponent<RewardController>(), "buttons", buttons);
            go.SetActive(true);
            Host.RunFrame();

            buttons[1].GetComponent<Button>().onClick.Invoke();

            Host.Reset();
            Host.SetPersistentDataPath(folder);
            Assert.Equal(40, World.LoadGameData().moneyData.Money);
        }

        // The shop as the scene holds it: a hidden panel with the entry container and the reward button.
        private static Button BuildUpgradeShop(out Button open)
        {
            var panel = new GameObject("Upgrade Panel");
            panel.SetActive(false);
            var panelRect = panel.AddComponent<RectTransform>();
            var container = new GameObject("Container");
            container.transform.SetParent(panel.transform);
            RewardVideoButton reward = NewRewardButton("Reward Video");
            reward.transform.SetParent(panel.transform);

            var element = new GameObject("Upgrade Element");
            var entry = element.AddComponent<UpgradeElement>();
            Set(entry, "avatar", element.AddComponent<Image>());
            Set(entry, "priceText", Part<Text>(element, "Price"));
            Set(entry, "buyButton", Part<Button>(element, "Buy"));
            Set(entry, "nameText", Part<Text>(element, "Name"));
            Set(entry, "descriptionText", Part<Text>(element, "Description"));
            Set(entry, "indicatorContainer", Part<HorizontalLayoutGroup>(element, "Pips").transform);
            var pip = new GameObject("Pip");
            new GameObject("Enabled").transform.SetParent(pip.transform);
            Set(entry, "indicatorPrefab", Host.KeepAsPrefab(pip));
            Host.KeepAsPrefab(element);

            var go = new GameObject("Upgrade Controller");
            go.SetActive(false);
            var shop = go.AddComponent<UpgradeController>();
            open = new GameObject("Open").AddComponent<Button>();
            Set(shop, "upgradeGameobject", panel);
            Set(shop, "openButton", open);
            Set(shop, "closeButton", new GameObject("Close").AddComponent<Button>());
            Set(shop, "moneyText", new GameObject("Money").AddComponent<Text>());
            Set(shop, "reward", reward);
            Set(shop, "upgradeRect", panelRect);
            Set(shop, "upgradePrefab", element);
            Set(shop, "container", container.transform);
            Set(shop, "time", go.AddComponent<GameTimeController>());
            go.SetActive(true);
            return reward.GetComponent<Button>();
        }

        private static T Part<T>(GameObject parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go.AddComponent<T>();
        }

        private static RewardVideoButton NewRewardButton(string name)
        {
            var go = new GameObject(name);
            go.AddComponent<Button>();
            return go.AddComponent<RewardVideoButton>();
        }

        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
