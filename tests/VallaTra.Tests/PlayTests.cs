using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using VallaTra.Game;
using VallaTra.Menu.Settings;
using Xunit;

namespace VallaTra.Tests
{
    /// <summary>
    /// Play in the game scene: food from dead animals, knocking props for scores and combos, the HUD,
    /// and the settings, menu and camera pieces around it.
    /// </summary>
    public class PlayTests
    {
        // Runs until the spawner has placed a living animal, then a frame for its Start.
        internal static AnimalBot NextWolf()
        {
            AnimalBot wolf = null;
            for (int i = 0; i < 600 && wolf == null; i++)
            {
                Host.RunFrame();
                wolf = Object.FindObjectsOfType<AnimalBot>().FirstOrDefault(bot => !bot.IsDead);
            }
            Host.RunFrame();
            return wolf;
        }

        // The next animal, put where the player's attack triggers bite it dead.
        private static AnimalBot KillWolfBesidePlayer(GameScene game)
        {
            AnimalBot wolf = NextWolf();
            game.animal.attackStrength = 10;
            wolf.GetComponent<NavMeshAgent>().Warp(game.player.transform.position + new Vector3(0, 0, 1.5f));
            Host.RunFrame();
            Assert.True(wolf.IsDead);
            return wolf;
        }

        // Seeds Random so that its next value falls in [min, max).
        private static void NextRandomValueIn(float min, float max)
        {
            for (int seed = 0; ; seed++)
            {
                Random.InitState(seed);
                float value = Random.value;
                if (value >= min && value < max)
                {
                    Random.InitState(seed);
                    return;
                }
            }
        }

        [Fact]
        public void DeadAnimalBesideThePlayerIsPickedUpOrEaten()
        {
            GameScene game = World.BuildGame(1);
            game.gameData.upgradeData.GetUpgradeByName("hunterUpgrName").CurrentUpgradeLevel = 4;
            var money = game.gameData.moneyData;
            GameObject pickUp = game.pickUpFoodButton.gameObject;
            GameObject eat = game.eatFoodButton.gameObject;

            AnimalBot wolf = KillWolfBesidePlayer(game);
            Assert.True(pickUp.activeSelf);
            Assert.True(eat.activeSelf);
            // Hunter level 4 gives a chance of 0.85 to get a second food.
            NextRandomValueIn(0.85f, 1f);
            game.pickUpFoodButton.onClick.Invoke();
            Assert.Equal(1, money.Food);
            Assert.False(wolf.gameObject.activeSelf);
            Assert.False(eat.activeSelf);

            KillWolfBesidePlayer(game);
            NextRandomValueIn(0.05f, 0.85f);
            game.pickUpFoodButton.onClick.Invoke();
            Assert.Equal(3, money.Food);
            Assert.Equal("3", game.foodText.text);

            wolf = KillWolfBesidePlayer(game);
            game.player.GetHit(null, 15);
            float health = game.player.Health;
            game.eatFoodButton.onClick.Invoke();
            Assert.Equal(health + 10, game.player.Health);
            Assert.Equal(game.player.Health / game.player.MaxHealth, game.healthImage.fillAmount, 3);
            Assert.Equal(3, money.Food);
            Assert.False(wolf.gameObject.activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void FoodButtonsServeOnlyACorpseInRange()
        {
            GameScene game = World.BuildGame(1);
            var money = game.gameData.moneyData;
            GameObject pickUp = game.pickUpFoodButton.gameObject;

            // A living animal in range (behind the player, out of its bite) is no food, and the
            // buttons do nothing without food.
            AnimalBot wolf = NextWolf();
            wolf.GetComponent<NavMeshAgent>().Warp(new Vector3(0, 0, -2.8f));
            Host.RunFrame();
            Assert.False(pickUp.activeSelf);
            float health = game.player.Health;
            game.pickUpFoodButton.onClick.Invoke();
            game.eatFoodButton.onClick.Invoke();
            Assert.Equal(0, money.Food);
            Assert.Equal(health, game.player.Health);

            // Killed with the player already in range, it is food at once.
            wolf.GetHit(game.player, 10);
            Assert.True(pickUp.activeSelf);

            // Walking away takes the food out of reach; coming back brings it again.
            game.player.transform.position = new Vector3(0, 0, -20);
            Host.RunFrame();
            Assert.False(pickUp.activeSelf);
            game.pickUpFoodButton.onClick.Invoke();
            Assert.Equal(0, money.Food);
            Assert.True(wolf.gameObject.activeSelf);
            game.player.transform.position = Vector3.zero;
            Host.RunFrame();
            Assert.True(pickUp.activeSelf);

            // A corpse left alone goes back to the pool after 20 seconds, and with it the food.
            Host.RunSeconds(21, 0.25f);
            Assert.False(pickUp.activeSelf);
            Assert.Equal(0, money.Food);
            Assert.Empty(Host.Exceptions);
        }

        // The game scene with a pooled "Dust" effect and a head Destroyer on the player, started.
        private static GameScene StartWithDestroyer()
        {
            GameScene game = World.BuildGame(0);
            var dust = new GameObject("Dust");
            dust.SetActive(false);
            Host.KeepAsPrefab(dust);
            game.pool.pools = game.pool.pools.Append(new ObjectPoolManager.Pool { name = "Dust", prefab = dust }).ToArray();
            Transform head = game.player.transform.Find("CG/Pelvis/Spine/Spine1/Spine2/Neck/Head");
            GameObject destroyer = Scenes.Child("Destroyer", head.gameObject, false, new Vector3(0, 1, 2.5f));
            Scenes.Box(destroyer, new Vector3(0.6f, 0.6f, 0.6f), true);
            Scenes.Set(destroyer.AddComponent<Destroyer>(), "explosionForce", 300f);
            destroyer.SetActive(true);
            Host.RunFrame();
            return game;
        }

        // A small prop tagged "Destructible", with a Destructible showing fxName unless it is null.
        private static GameObject Prop(string fxName, Vector3 position, string tag = "Destructible")
        {
            var prop = new GameObject("Prop");
            prop.SetActive(false);
            prop.tag = tag;
            prop.transform.position = position;
            Scenes.Box(prop, new Vector3(0.2f, 0.2f, 0.2f), false);
            if (fxName != null)
            {
                Scenes.Set(prop.AddComponent<Destructible>(), "fxName", fxName);
            }
            prop.SetActive(true);
            return prop;
        }

        private static int ActiveDust()
        {
            return Object.FindObjectsOfType<Transform>().Count(t => t.name == "Dust");
        }

        // Where the first attack trigger and the head Destroyer reach.
        private static readonly Vector3 Bite = new Vector3(0, 0.6f, 1.5f);
        private static readonly Vector3 Head = new Vector3(0, 1.1f, 2.5f);

        [Fact]
        public void KnockedPropsScoreWithACombo()
        {
            GameScene game = StartWithDestroyer();

            GameObject prop = Prop("Dust", Bite);
            Host.RunFrame();
            Assert.Equal(5, game.gameState.Scores);
            Assert.Equal(1, ActiveDust());
            Host.RunFrame();
            Assert.NotEqual(Bite, prop.transform.position);

            // A plain prop knocked by the head within the combo cooldown counts twice.
            GameObject plain = Prop(null, Head);
            Host.RunFrame();
            Assert.Equal(5 + 2 * 3, game.gameState.Scores);
            Assert.Equal("11", game.scoresText.text);
            Assert.NotNull(plain.GetComponent<Rigidbody>());

            // The combo display fades, the effect goes back to the pool and the props stop.
            Host.RunSeconds(5.5f);
            Assert.Equal(0, ActiveDust());
            Assert.Null(prop.GetComponent<Rigidbody>());
            Assert.Null(plain.GetComponent<Rigidbody>());

            // Past the cooldown the combo starts again at 1.
            plain.transform.position = Head;
            Host.RunFrame();
            Assert.Equal(11 + 3, game.gameState.Scores);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void PropScoresOnceAndOnlyWhenItIsDestructible()
        {
            GameScene game = StartWithDestroyer();

            // An untagged prop is left alone by the head.
            GameObject untagged = Prop(null, Head, "Untagged");
            Host.RunFrame();
            Assert.Equal(0, game.gameState.Scores);
            Assert.Null(untagged.GetComponent<Rigidbody>());
            Object.Destroy(untagged);

            // A second hit on a knocked prop pushes it again, with no scores and no new effect.
            GameObject prop = Prop("Dust", Bite);
            Host.RunFrames(30);
            prop.transform.position = Bite;
            float speed = prop.GetComponent<Rigidbody>().velocity.magnitude;
            Host.RunFrame();
            Assert.Equal(5, game.gameState.Scores);
            Assert.Equal(1, ActiveDust());
            Assert.True(prop.GetComponent<Rigidbody>().velocity.magnitude > speed);

            // A prop without an effect scores with none.
            Host.RunSeconds(2.5f);
            Prop("", Bite);
            Host.RunFrame();
            Assert.Equal(5 + 5, game.gameState.Scores);
            Assert.Equal(1, ActiveDust());
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void HudFollowsCoinsAndLevelUps()
        {
            GameScene game = World.BuildGame(0);
            Host.RunFrame();
            game.gameData.moneyData.Money += 40;
            Assert.Equal("40", game.coinsText.text);
            Assert.Equal("40", game.coinLabel.text);

            // A level-up carries the XP left over onto the next level's bar (level 2 needs 150).
            game.gameState.AddXpToPlayer(110);
            Assert.Equal(10f / 150f, game.xpBar.anchorMax.x, 3);

            // Hidden and shown again, it still follows the XP.
            game.hud.gameObject.SetActive(false);
            game.hud.gameObject.SetActive(true);
            game.gameState.AddXpToPlayer(20);
            Assert.Equal(30f / 150f, game.xpBar.anchorMax.x, 3);
        }

        [Fact]
        public void GraphicsQualityCyclesBothWaysAndIsKept()
        {
            World.Start();
            PlayerPrefs.SetInt("indQual", 0);
            var go = new GameObject("Graphic Settings");
            go.SetActive(false);
            var settings = go.AddComponent<GraphicSettingsController>();
            Button right = Scenes.NewButton("Right", go);
            Button left = Scenes.NewButton("Left", go);
            Text text = Scenes.Ui<Text>("Quality", go);
            Scenes.Set(settings, "moveRightButton", right);
            Scenes.Set(settings, "moveLeftButton", left);
            Scenes.Set(settings, "textCurrentQuailty", text);
            go.SetActive(true);
            Host.RunFrame();
            Assert.Equal("Low", text.text);
            Assert.Equal(0, QualitySettings.GetQualityLevel());

            left.onClick.Invoke();
            Assert.Equal("High", text.text);
            right.onClick.Invoke();
            Assert.Equal("Low", text.text);
            right.onClick.Invoke();
            Assert.Equal("Medium", text.text);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.Equal(1, PlayerPrefs.GetInt("indQual", -1));
        }

        [Fact]
        public void MenuRestoresTimeAndOpensAndClosesSettings()
        {
            World.Start();
            MenuScene menu = Scenes.BuildMenu();
            Time.timeScale = 0;
            Host.RunFrame();
            Assert.Equal(1f, Time.timeScale);
            menu.settingsButton.onClick.Invoke();
            Assert.True(menu.settingsPanel.activeSelf);
            menu.closeSettingsButton.onClick.Invoke();
            Assert.False(menu.settingsPanel.activeSelf);
        }

        [Fact]
        public void CameraClosesOnThePlayerAndFacesIt()
        {
            GameScene game = World.BuildGame(0);
            var go = new GameObject("Main Camera");
            go.SetActive(false);
            go.AddComponent<Camera>();
            var follow = go.AddComponent<SmoothFollow2DCamera>();
            follow.target = game.player.transform;
            follow.offset = new Vector3(0, 5, -10);
            go.SetActive(true);
            game.player.transform.position = new Vector3(8, 0, 0);

            // Each frame an eighth of the way to player + offset.
            Host.RunFrame();
            Assert.True(Vector3.Distance(new Vector3(1, 0.625f, -1.25f), go.transform.position) < 0.001f);

            Host.RunFrames(120);
            Assert.True(Vector3.Distance(new Vector3(8, 5, -10), go.transform.position) < 0.01f);
            Vector3 toPlayer = (game.player.transform.position - go.transform.position).normalized;
            Assert.True(Vector3.Distance(toPlayer, go.transform.forward) < 0.001f);
        }
    }
}
