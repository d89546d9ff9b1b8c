/*
 * Plays the family features on a game scene from Scenes.BuildGame. StartGame writes a saved
 * player, consort and cubs into skillData and appends consort and baby pools. It then builds one
 * inactive "Family" object holding the family controllers, the hero's upgrade shop and
 * customization, with private fields set through World.Set. Finally it activates that object and
 * runs two frames. Tests press buttons with Click, which invokes onClick and runs one frame, and
 * they fetch rows again by index after every click instead of keeping old references. The free
 * prize test stands alone and moves its clock through the "freePrize" PlayerPrefs entry.
 */
using System;
using System.Linq;
using System.Reflection;
using Example;
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Vallatra.Ad;
using VallaTra.Family;
using VallaTra.Game;
using VallaTra.Menu.Customization;
using VallaTra.Menu.FreePrize;
using VallaTra.Menu.Upgrades;
using VallaTra.Skills;
using Xunit;
using Object = UnityEngine.Object;

namespace VallaTra.Tests
{
    /// <summary>
    /// The family on top of the game scene: its menu (names, food, skill points, cubs, skins), the
    /// consort at the hero's side; and the hourly free prize.
    /// </summary>
    public class FamilyTests
    {
        /// <summary>
        /// The handles a test needs after StartGame: the menu's open button, the rows and skins
        /// containers, the skin picker's close button and the message text.
        /// </summary>
        private class Family
        {
            public Button open;
            public Transform rows;
            public Transform skins;
            public Button closeSkins;
            public Text message;
        }

        /// <summary>
        /// The game scene with a saved family (the player at a level, a consort, cubs) and the
        /// family objects, menu and hero's shop a scene adds, run to its first frames.
        /// </summary>
        private static GameScene StartGame(out Family f, int level = 1, int points = 0, int cubs = 0)
        {
            World.Start();
            GameScene game = Scenes.BuildGame();
            game.gameData.customiztionData.firstLaunch = false;
            // No wild animals spawn until a test raises this; the consort test sets it to 1 to get
            // one wolf.
            game.animals.maxObjectCount = 0;
            var characters = game.gameData.skillData.characters;
            // Slot 0 is replaced by the player with the given points and level. The consort is
            // appended at level 1 with the same points, and cubs follow it, so the characters list
            // reads player, consort, cubs.
            characters[0] = new SkillData.CharacterSkills(0, "Player", points, 0, 0, 0, level, 0);
            characters.Add(new SkillData.CharacterSkills(0, "Shira", points, 0, 0, 0, 1, 0, SkillData.CharType.Consort));
            for (int i = 0; i < cubs; i++)
            {
                characters.Add(new SkillData.CharacterSkills("Cub" + i, SkillData.CharType.Baby, SkillData.Gender.Male));
            }
            // Both pools are appended to the existing ones. The name "Consort" matches the
            // consortName given to LevelDependentSpawner below.
            game.pool.pools = game.pool.pools.Concat(new[] { Member("Consort", true), Member("Baby", false) }).ToArray();

            f = new Family();
            var go = new GameObject("Family");
            // Inactive while every component and private field is wired, so nothing runs half set
            // up. The two frames after activation let the components start and the consort spawn.
            go.SetActive(false);
            // The message child carries both a Text and a GUITextFadeOut. The controllers are
            // given the fade-out component, while the tests read the Text.
            var message = Child<Text>("Message", go).gameObject.AddComponent<GUITextFadeOut>();
            f.message = message.GetComponent<Text>();
            var family = go.AddComponent<FamilyController>();
            family.familySpawner = go.AddComponent<FamilySpawner>();
            family.makeFamily = Child<Button>("Make Family", go);
            family.message = message;
            World.Set(go.AddComponent<LevelDependentSpawner>(), "consortName", "Consort", "spawnTime", 50f);
            // The hero's upgrade shop, whose container starts inactive; its reward button gets a
            // RewardVideoButton.
            World.Set(go.AddComponent<UpgradeController>(), "openButton", Child<Button>("Shop", go), "closeButton", Child<Button>("Close", go),
                "moneyText", Child<Text>("Money", go), "container", Child<RectTransform>("Upgrades", go, false),
                "reward", Child<Button>("Reward", go).gameObject.AddComponent<RewardVideoButton>());
            var model = Child<SkinnedMeshRenderer>("Model", go);
            // The player model needs a material for PlayerCustomization to work on.
            model.material = new Material();
            World.Set(go.AddComponent<PlayerCustomization>(), "avatar", Child<RawImage>("Avatar", go),
                "cameraAvatar", Child<Camera>("Avatar Camera", go), "playerSkinnedMeshRenderer", model);

            GameObject panel = Child<RectTransform>("Family Panel", go, false).gameObject;
            GameObject picker = Child<RectTransform>("Skin Picker", go, false).gameObject;
            var skinMenu = picker.AddComponent<FamilyChangeSkinMenu>();
            // The picker serves as its own root object, and each skin row is built from a
            // FamilySkin prefab made by Row.
            skinMenu.familyGameobject = picker;
            skinMenu.container = f.skins = Child<RectTransform>("Skins", picker);
            skinMenu.familySkinElementPrefab = Row<FamilySkin>("Skin");
            // FamilyInfoController receives every part by field name. Its open button is f.open,
            // its rows go under f.rows inside the inactive panel, and the picker's close button is
            // f.closeSkins.
            World.Set(go.AddComponent<FamilyInfoController>(), "rectFamily", panel.GetComponent<RectTransform>(),
                "textMessage", message, "familyController", family, "familyElementPrefab", Row<FamilyElement>("Member"),
                "familyGameobject", panel, "container", f.rows = Child<RectTransform>("Rows", panel),
                "openButton", f.open = Child<Button>("Family", go), "closeButton", Child<Button>("Close", panel),
                "time", game.timeController, "changeSkinMenu", skinMenu, "familyChangeSkinObj", picker,
                "closeChangeSkinMenu", f.closeSkins = Child<Button>("Close", picker));
            go.SetActive(true);
            Host.RunFrames(2);
            return game;
        }

        /// <summary>
        /// A pooled family member: a bot steered on the NavMesh, wearing a skin; the consort is
        /// the recruitable animal too.
        /// </summary>
        private static ObjectPoolManager.Pool Member(string name, bool consort)
        {
            var go = new GameObject(name);
            // Kept inactive while components are added, then handed to Host.KeepAsPrefab to serve
            // as the pool's prefab.
            go.SetActive(false);
            go.AddComponent<Bot>();
            go.AddComponent<Animal>();
            // A stopping distance of 2 is why the follow test expects the consort to halt 1.9 to 2
            // units from the hero.
            go.AddComponent<NavMeshAgent>().stoppingDistance = 2;
            go.AddComponent<AnimalAIControl>();
            go.AddComponent<SkillUpgrade>();
            var mate = go.AddComponent<CustomizationMate>();
            mate.charRenderer = go.AddComponent<SkinnedMeshRenderer>();
            mate.charRenderer.material = new Material();
            if (consort)
            {
                // Only the consort prefab gets a Consort component; its fx child starts inactive.
                go.AddComponent<Consort>().fx = Child<Transform>("Fx", go, false).gameObject;
            }
            return new ObjectPoolManager.Pool { name = name, prefab = Host.KeepAsPrefab(go) };
        }

        /// <summary>
        /// A menu row prefab whose UI fields each point at a child named after the field.
        /// </summary>
        private static GameObject Row<T>(string name) where T : Component
        {
            var go = new GameObject(name);
            T row = go.AddComponent<T>();
            // Picks each public field whose type is a Component or a GameObject and gives it a
            // child RectTransform named after the field. A GameObject field takes the child
            // itself, and a Component field gets a new component of its own type on that child.
            // This is how feedBtn, nameInput and the other FamilyElement or FamilySkin fields get
            // filled.
            foreach (FieldInfo field in typeof(T).GetFields().Where(i => typeof(Component).IsAssignableFrom(i.FieldType) || i.FieldType == typeof(GameObject)))
            {
                var child = Child<RectTransform>(field.Name, go).gameObject;
                field.SetValue(row, field.FieldType == typeof(GameObject) ? (object)child : child.AddComponent(field.FieldType));
            }
            return Host.KeepAsPrefab(go);
        }

        private static FamilyElement RowOf(Family f, int index)
        {
            // Rows follow the characters list: 0 is the player, 1 the consort, and the cubs come
            // after.
            return f.rows.GetChild(index).GetComponent<FamilyElement>();
        }

        private static ConsortFamily Consort()
        {
            return Object.FindObjectOfType<ConsortFamily>();
        }

        private static void Click(Button button)
        {
            // The frame after the click lets the menus apply it before the next read.
            button.onClick.Invoke();
            Host.RunFrame();
        }

        [Fact]
        public void MenuRenamesAndFeedsAMember()
        {
            GameScene game = StartGame(out Family f);
            game.gameData.moneyData.Food = 10;
            Click(f.open);
            // Opening the family menu pauses the game by setting timeScale to 0.
            Assert.Equal(0f, Time.timeScale);
            // The player's own row hides its feed button; members are fed from their own rows.
            Assert.False(RowOf(f, 0).feedBtn.gameObject.activeSelf);

            FamilyElement row = RowOf(f, 1);
            row.nameInput.onEndEdit.Invoke("Bagheera");
            Assert.Equal("Bagheera", game.gameData.skillData.characters[1].Name);
            // A one-letter name is refused with a message, and the input goes back to the stored
            // name.
            row.nameInput.onEndEdit.Invoke("B");
            Assert.Equal("The name is too short. ", f.message.text);
            Assert.Equal("Bagheera", row.nameInput.text);
            // A name already in use, here the player's, is refused and the stored name stays.
            row.nameInput.onEndEdit.Invoke("Player");
            Assert.Equal("This name is already taken.", f.message.text);
            Assert.Equal("Bagheera", game.gameData.skillData.characters[1].Name);

            // One food is 10 XP; level 1 needs 100.
            Click(RowOf(f, 1).feedBtn);
            Assert.Equal("10/100", RowOf(f, 1).xpToGetNextLvlText.text);
            // Nine more feeds use up the remaining 9 food. 10 feeds × 10 XP = 100 completes level
            // 1, so the bar restarts at 0/150 with one skill point. With no food left, the feed
            // button is not interactable.
            for (int i = 0; i < 9; i++)
            {
                Click(RowOf(f, 1).feedBtn);
            }
            Assert.Equal(0, game.gameData.moneyData.Food);
            Assert.Equal("0/150", RowOf(f, 1).xpToGetNextLvlText.text);
            Assert.Equal("1", RowOf(f, 1).availableSkillPtsText.text);
            Assert.False(RowOf(f, 1).feedBtn.interactable);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void SpentSkillPointsStrengthenTheHeroAndTheConsort()
        {
            // The hero is at level 2 and both the hero and the consort have one point. At start
            // the hero has 20 health and the consort does 0.5 damage.
            GameScene game = StartGame(out Family f, level: 2, points: 1);
            Assert.Equal(20f, game.player.MaxHealth);
            Assert.Equal(0.5f, Consort().damage);
            // Put away and back, the hero and the consort still take their points.
            foreach (GameObject body in new[] { game.player.gameObject, Consort().gameObject })
            {
                body.SetActive(false);
                body.SetActive(true);
            }
            Click(f.open);

            // One life point gives 5 health (20 → 25), and with the hero's only point spent its
            // button turns off.
            Click(RowOf(f, 0).addLifeSkillBtn);
            Assert.Equal(25f, game.player.MaxHealth);
            Assert.False(RowOf(f, 0).addLifeSkillBtn.interactable);
            // The consort's attack points also add to the hero's health.
            Click(RowOf(f, 1).addAttackSkillBtn);
            // The consort's point doubles its damage from 0.5 to 1 and adds 1 health to the hero,
            // 25 → 26.
            Assert.Equal(1f, Consort().damage);
            Assert.Equal(26f, game.player.MaxHealth);
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>
        /// Each row gives the cubs already owned, the hero's level, and the expected refusal, or
        /// null when a cub is born. The first to fourth cubs need levels 3, 6, 10 and 20, and a
        /// fifth is refused even at 30.
        /// </summary>
        [Theory]
        [InlineData(0, 2, "Player must reach level 3 to have a cub.")]
        [InlineData(0, 3, null)]
        [InlineData(1, 5, "Player must reach level 6 to have another cub.")]
        [InlineData(1, 6, null)]
        [InlineData(2, 9, "Player must reach level 10 to have another cub.")]
        [InlineData(2, 10, null)]
        [InlineData(3, 19, "Player must reach level 20 to have another cub.")]
        [InlineData(3, 20, null)]
        [InlineData(4, 30, "Your family can't have more cubs now.")]
        public void CubsNeedTheHeroAtLevel3_6_10_20AndAreAtMostFour(int cubs, int level, string refusal)
        {
            GameScene game = StartGame(out Family f, level: level, cubs: cubs);
            Click(f.open);
            // The cub is asked for from the consort's row.
            Click(RowOf(f, 1).makeBabyBtn);
            // A birth adds one. For example, 2 cubs at level 10 give 3 baby entries, 3 baby
            // SkillUpgrade objects and 2 + 3 = 5 rows.
            int count = cubs + (refusal == null ? 1 : 0);
            Assert.Equal(count, game.gameData.skillData.GetCharsOfType(SkillData.CharType.Baby).Count);
            Assert.Equal(count, Object.FindObjectsOfType<SkillUpgrade>().Count(s => s.skills.charType == SkillData.CharType.Baby));
            Assert.Equal(2 + count, f.rows.childCount);
            // A hidden message counts as empty, so a birth must leave no message shown.
            Assert.Equal(refusal ?? "", f.message.enabled ? f.message.text : "");
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void FamilySkinIsBoughtWithCoinsAndWorn()
        {
            GameScene game = StartGame(out Family f);
            var skins = game.gameData.customiztionData.skins;
            // 150 coins are enough for skin 1 but not for skin 2.
            game.gameData.moneyData.Money = 150;
            // The consort's renderer material, read later for the texture it wears.
            Material worn = Consort().GetComponent<CustomizationMate>().charRenderer.materials[0];
            Click(f.open);
            Click(RowOf(f, 1).changeSkinBtn);
            FamilySkin[] rows = f.skins.GetComponentsInChildren<FamilySkin>();
            // Five skins, and only the first, worn at start, is ticked. Skin 2's buy button is off
            // at 150 coins.
            Assert.Equal(new[] { true, false, false, false, false }, rows.Select(r => r.tick.enabled));
            Assert.False(rows[2].buySkinBtn.interactable);

            // Too little money sells nothing.
            Click(rows[2].buySkinBtn);
            Assert.Equal(150, game.gameData.moneyData.Money);
            Assert.False(skins[2].babyBought);

            // Skin 1 costs 100 here (150 → 50). It is marked bought for the family, the consort
            // wears its texture, and the tick moves to it.
            Click(f.skins.GetChild(1).GetComponent<FamilySkin>().buySkinBtn);
            Assert.Equal(50, game.gameData.moneyData.Money);
            Assert.True(skins[1].babyBought);
            Assert.Same(skins[1].playerSkin, worn.GetTexture("_MainTex"));
            rows = f.skins.GetComponentsInChildren<FamilySkin>();
            Assert.Equal(new[] { false, true, false, false, false }, rows.Select(r => r.tick.enabled));

            // An owned skin is worn again for nothing.
            Click(rows[0].currentSkinBtn);
            Assert.Same(skins[0].playerSkin, worn.GetTexture("_MainTex"));
            Click(f.closeSkins);
            // Closing the picker shows the worn skin's sprite texture as the consort row's avatar.
            Assert.Same(skins[0].skinSprite.texture, RowOf(f, 1).avatar.texture);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void ConsortFollowsTheHeroFightsWhatItHitsAndIsBroughtBackWhenFar()
        {
            GameScene game = StartGame(out Family f);
            Transform consort = Consort().transform;
            // The consort spawns beside the hero, with x between 1.8 and 2.
            Assert.InRange(consort.position.x, 1.8f, 2f);
            // The hero jumps 20 units along z. Two seconds later the consort is part of the way
            // there, at z 5 to 9.
            game.player.transform.position = new Vector3(0, 0, 20);
            Host.RunSeconds(2);
            Assert.InRange(consort.position.z, 5f, 9f);

            // It stops at its agent's stopping distance.
            Host.RunSeconds(5);
            Assert.InRange(Vector3.Distance(consort.position, game.player.transform.position), 1.9f, 2f);

            // A wolf, taken as soon as it spawns, into the hero's bite.
            game.animals.maxObjectCount = 1;
            AnimalBot wolf = null;
            // Frames run until the spawner's single wolf appears.
            while (wolf == null)
            {
                Host.RunFrame();
                wolf = Object.FindObjectOfType<AnimalBot>();
            }
            // The wolf gets 7 health so the hits can be counted. After one frame it has 7 − 3 × 1
            // − 0.5 = 3.5, a second later 3, and bites at 2 s to 7 s take six more halves to reach
            // 0 by 7.2 s.
            wolf.CurrHealth = wolf.MaxHealth = 7;
            // Warp places it 1.5 units ahead of the hero along z without walking.
            wolf.GetComponent<NavMeshAgent>().Warp(game.player.transform.position + new Vector3(0, 0, 1.5f));
            Host.RunFrame();
            // Three strikes of 1 (the three attack triggers on the wolf's body),
            // then the consort bites for 0.5 at once and once a second until the wolf is dead.
            Assert.Equal(3.5f, wolf.CurrHealth);
            Host.RunSeconds(1);
            Assert.Equal(3f, wolf.CurrHealth);
            Host.RunSeconds(6.2f);
            Assert.True(wolf.IsDead);

            // Walking could not cover 300 units in 10 s; the check every 10 s places it behind.
            game.player.transform.position = new Vector3(300, 0, 0);
            // Ten seconds cover one full check, so the consort has been brought back near the
            // hero.
            Host.RunSeconds(10);
            Assert.True(Vector3.Distance(consort.position, game.player.transform.position) < 6);

            // Swimming off the NavMesh, it turns toward the hero and, after 2 s, swims the way it faces.
            consort.GetComponent<NavMeshAgent>().enabled = false;
            consort.GetComponent<Animal>().Swim = true;
            // The consort starts facing +z while the hero is 30 units along +x. After 6 s it must
            // have gained more than 3 in x and some +z.
            consort.rotation = Quaternion.identity;
            Vector3 swimFrom = consort.position;
            game.player.transform.position = swimFrom + new Vector3(30, 0, 0);
            Host.RunSeconds(6);
            Vector3 swum = consort.position - swimFrom;
            Assert.True(swum.x > 3 && swum.z > 0);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void FreePrizePaysOnceAnHour()
        {
            World.Start();
            var data = World.LoadGameData();
            // The last prize was 45 minutes ago, so 15 minutes of the hour remain. The timer reads
            // 15:00, or 14:59 if a second ticks, the fill is 45 / 60 = 0.75, and the button is
            // off.
            PlayerPrefs.SetString("freePrize", DateTime.Now.AddMinutes(-45).ToString());
            var go = new GameObject("Free Prize");
            // Inactive until every UI field is assigned, so the manager's first frame sees them
            // all.
            go.SetActive(false);
            var prize = go.AddComponent<FreePrizeManager>();
            prize.imageBackground = Child<Image>("Background", go);
            prize.freePrizeIcon = Child<Image>("Icon", go);
            prize.timeRewardText = Child<Text>("Time", go);
            prize.getRewardButton = Child<Button>("Get", go);
            prize.rewardObject = Child<RectTransform>("Reward", go, false).gameObject;
            prize.prizeText = Child<Text>("Prize", prize.rewardObject);
            prize.closePrizeMenuButton = Child<Button>("Close", prize.rewardObject);
            go.SetActive(true);
            Host.RunFrame();
            Assert.Contains(prize.timeRewardText.text, new[] { "15:00", "14:59" });
            Assert.Equal(0.75f, prize.imageBackground.fillAmount, 2);
            Assert.False(prize.getRewardButton.interactable);

            // Moved back to 61 minutes ago. One second later the prize is ready: the button is on
            // and the timer text is empty.
            PlayerPrefs.SetString("freePrize", DateTime.Now.AddMinutes(-61).ToString());
            Host.RunSeconds(1);
            Assert.True(prize.getRewardButton.interactable);
            Assert.Equal("", prize.timeRewardText.text);
            data.moneyData.Money = 0;
            // Claiming pays at once: money goes from 0 to a value in 20..59, and the reward panel
            // opens showing that amount.
            prize.getRewardButton.onClick.Invoke();
            Assert.True(prize.rewardObject.activeSelf);
            Assert.InRange(data.moneyData.Money, 20, 59);
            Assert.Equal(data.moneyData.Money.ToString(), prize.prizeText.text);
            // The claim restarts the hour, so a second later the button is off and the timer reads
            // 60:00 or 59:59.
            Host.RunSeconds(1);
            Assert.False(prize.getRewardButton.interactable);
            Assert.Contains(prize.timeRewardText.text, new[] { "60:00", "59:59" });
            Assert.Empty(Host.Exceptions);
        }

        private static T Child<T>(string name, GameObject parent, bool active = true) where T : Component
        {
            var go = new GameObject(name);
            // The child is parented before SetActive, so a child made inactive sits inactive under
            // its parent. The child's existing T, such as its RectTransform, is returned instead
            // of a second one being added.
            go.transform.SetParent(parent.transform);
            go.SetActive(active);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

    }
}
