/*
 * Utility components are exercised through small scenes: objects are built inactive, private
 * fields are set by name with Scenes.Set or World.Set, and frames or seconds are then stepped with
 * Host. The facts cover the sound toggle saved in PlayerPrefs and applied to AudioListener.volume,
 * sounds logged to Host.Log, the name menu freezing game time while its hint fades, the quest
 * timer text, the attack cooldown with damage popups, pooled animals and their wandering, the
 * preview's rotation buttons and the family button. Building inactive lets every field be set
 * before the components are enabled.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VallaTra.Family;
using VallaTra.Game;
using VallaTra.Menu.Customization;
using VallaTra.Menu.Settings;
using VallaTra.Sound;
using VallaTra.Utils;
using Xunit;

namespace VallaTra.Tests
{
    /// <summary>
    /// The game's utility classes through the scripts that use them: the sound toggle and played sounds, pausing
    /// windows and their messages, the level countdown, animals' attack cooldown and pooling, the
    /// preview's turn buttons and the family list.
    /// </summary>
    public class UtilsTests
    {
        /// <summary>
        /// In both rows each button flips the state: from On either button gives Off, and from Off
        /// either gives On.
        /// </summary>
        [Theory]
        [InlineData(null, "On", "Off", "On")]
        [InlineData("Off", "Off", "On", "Off")]
        public void SoundSettingTogglesBothWays(string saved, string shown, string afterRight, string afterLeft)
        {
            World.Start();
            // With nothing saved under sndState, the first row expects the toggle to start at On.
            if (saved != null)
            {
                PlayerPrefs.SetString("sndState", saved);
            }
            var go = new GameObject("Sound Settings");
            // The object stays inactive until the buttons and text are assigned, so the component
            // sees them when it is enabled.
            go.SetActive(false);
            var settings = go.AddComponent<SoundSettings>();
            var right = new GameObject("Right").AddComponent<Button>();
            var left = new GameObject("Left").AddComponent<Button>();
            var text = new GameObject("State").AddComponent<Text>();
            Scenes.Set(settings, "moveRightButton", right);
            Scenes.Set(settings, "moveLeftButton", left);
            Scenes.Set(settings, "textCurrentState", text);
            go.SetActive(true);
            Host.RunFrame();

            Assert.Equal(shown, text.text);
            right.onClick.Invoke();
            Assert.Equal(afterRight, text.text);
            // Each click saves the new state under sndState and sets AudioListener.volume to 1 for
            // On or 0 for Off.
            Assert.Equal(afterRight, PlayerPrefs.GetString("sndState", ""));
            Assert.Equal(afterRight == "On" ? 1f : 0f, AudioListener.volume);
            left.onClick.Invoke();
            Assert.Equal(afterLeft, text.text);
            Assert.Equal(afterLeft == "On" ? 1f : 0f, AudioListener.volume);
        }

        [Fact]
        public void KillingAnAnimalPlaysItsSoundAndAnUnknownNamePlaysNothing()
        {
            GameScene game = World.BuildGame(1);
            PlayTests.NextWolf().GetHit(game.player, 10);
            // A kill writes a Host.Log line beginning "Sound: hit2".
            Assert.Contains(Host.Log, line => line.StartsWith("Sound: hit2"));
            int logged = Host.Log.Count;
            SoundController.Instance.Play("roar");
            // No log line is added for the name "roar", so an unknown sound name plays nothing.
            Assert.Equal(logged, Host.Log.Count);
        }

        [Fact]
        public void NameMenuFreezesGameTimeWhileItsHintFadesOnRealTime()
        {
            World.Start();
            GameScene game = Scenes.BuildGame();
            // A limit of one animal keeps the spawn check down to whether any animal appears.
            game.animals.maxObjectCount = 1;
            Host.RunFrames(2);
            Text hint = UnityEngine.Object.FindObjectOfType<GUITextFadeOut>().GetComponent<Text>();

            // Animals spawn every 3 s of game time; none comes while the menu pauses it.
            Host.RunSeconds(5);
            // Five seconds of frames pass with no animal, although the spawn interval is 3 s of
            // game time, because the menu holds time scale at 0.
            Assert.Null(UnityEngine.Object.FindObjectOfType<AnimalBot>());

            game.nameInput.text = "Valla";
            game.startGameButton.onClick.Invoke();
            Assert.True(hint.enabled);
            Assert.Equal("Choose male or female.", hint.text);
            Host.RunSeconds(2.5f);
            // A name with no sex chosen shows the hint, and it is still shown 2.5 s later.
            Assert.True(hint.enabled);

            // A new message starts its time afresh.
            game.nameInput.text = "V";
            game.startGameButton.onClick.Invoke();
            // A new message sets alpha back to 1 and restarts the fade. The hint is fading at 2.5
            // s and hidden by 3.5 s while time scale stays 0, so the fade runs on unscaled time.
            Assert.Equal("The name is too short. You also need to choose male or female.", hint.text);
            Assert.Equal(1f, hint.color.a);
            Host.RunSeconds(2.5f);
            Assert.True(hint.enabled);
            Assert.True(hint.color.a < 1f);
            Host.RunSeconds(1f);
            Assert.False(hint.enabled);
            Assert.Equal(0f, Time.timeScale);

            game.nameInput.text = "Valla";
            game.femaleButton.onClick.Invoke();
            game.startGameButton.onClick.Invoke();
            Host.RunSeconds(3.5f);
            // With a name and a sex chosen, starting resumes game time, and an animal appears
            // within 3.5 s.
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<AnimalBot>());
        }

        [Fact]
        public void TimedQuestCountdownShowsMinutesAndSeconds()
        {
            GameScene game = World.StartGame(0);
            foreach (VallaTra.Data.Levels.Level level in game.gameData.levelData.levels)
            {
                // LevelScoresTime is left as the only level with startedTimes 0, and the timer
                // then shows that it is the quest accepted below.
                level.startedTimes = level is VallaTra.Data.Levels.LevelScoresTime ? 0 : 1;
            }
            // Walking to the first quest giver and back opens its offer before Accept is pressed.
            World.MoveTo(game.player, game.questGivers[0].transform.position);
            World.MoveTo(game.player, Vector3.zero);
            game.acceptButton.onClick.Invoke();
            Host.RunFrames(2);

            Assert.Equal("02:00", game.levelTimerText.text);
            Host.RunSeconds(1.1f);
            Assert.Equal("01:59", game.levelTimerText.text);
            Host.RunSeconds(60f);
            // Both fields have two digits: 120 s reads 02:00, and after about a minute the minutes
            // field is 00 with the seconds at 59.
            Assert.Equal("00:59", game.levelTimerText.text);
        }

        [Fact]
        public void AnimalAttacksAtMostEveryTwoSecondsWithDamagePopups()
        {
            GameScene game = World.StartGame(1);
            AnimalBot wolf = SpawnWolf(game);
            float health = game.player.Health;

            // Behind the player: within the wolf's reach, out of the player's bite.
            wolf.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(game.player.transform.position + new Vector3(0, 0, -1.5f));
            Host.RunFrame();
            // The first bite lands in the first frame, takes 2 health and shows "2" in the only
            // popup text.
            Assert.Equal(health - 2, game.player.Health);
            Text popup = game.popup.GetComponentsInChildren<Text>().Single();
            Assert.Equal("2", popup.text);
            Assert.True(popup.gameObject.activeSelf);

            Host.RunSeconds(1.8f);
            Assert.Equal(health - 2, game.player.Health);
            Host.RunSeconds(0.4f);
            Assert.Equal(health - 4, game.player.Health);
            // No bite lands by 1.8 s, a second lands by 2.2 s and a third by 4.2 s, so bites come
            // 2 s apart. Each damage text is hidden after 2 s and reused, so the three bites leave
            // only two texts.
            Host.RunSeconds(2f);
            Assert.Equal(health - 6, game.player.Health);
            // Each damage text is hidden after its 2 s and then reused.
            Assert.Equal(2, game.popup.GetComponentsInChildren<Text>(true).Length);
        }

        [Fact]
        public void DeadAnimalReturnsToThePoolAndComesBackAlive()
        {
            GameScene game = World.StartGame(1);
            AnimalBot wolf = SpawnWolf(game);
            // A strength of 10 lets one bite from the player kill the wolf in the frame after the
            // warp.
            game.animal.attackStrength = 10;
            wolf.GetComponent<UnityEngine.AI.NavMeshAgent>().Warp(game.player.transform.position + new Vector3(0, 0, 1.5f));
            Host.RunFrame();
            Assert.True(wolf.IsDead);

            // The body stays 20 s, then is released; the next spawn (every 3 s) takes it back.
            Host.RunSeconds(20.2f);
            // After 20.2 s the body is released to the pool and deactivated.
            Assert.False(wolf.gameObject.activeSelf);
            Host.RunSeconds(1f);
            Assert.True(wolf.gameObject.activeSelf);
            Assert.False(wolf.IsDead);
            // Within a second the next spawn takes back the same object alive. Counting inactive
            // objects too, only one AnimalBot exists, so no new instance was made.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<AnimalBot>(true));
        }

        [Theory]
        [InlineData(typeof(AnimalBot))]
        [InlineData(typeof(AnimalBotPeasful))]
        [InlineData(typeof(AnimalBotCoward))]
        public void AnimalWandersOverGroundOfItsOwnLayer(Type kind)
        {
            // The ground on layer 8, and an animal of the kind, as its scene sets it, walking over it.
            GameScene game = World.BuildGame(1);
            GameObject.Find("Ground").layer = 8;
            // 1 << 8 is 256, the mask holding only layer 8, and it is used for both the spawner's
            // raycast and the allowed spawn ground.
            game.animals.raycastMask = game.animals.allowToSpawnMask = 1 << 8;
            var go = new GameObject("Wolf");
            go.SetActive(false);
            World.Set(go.AddComponent(kind), "groundMask", (LayerMask)(1 << 8), "speed", 2f, "health", 3f);
            go.AddComponent<Animator>();
            go.AddComponent<Timer>();
            go.AddComponent<UnityEngine.AI.NavMeshAgent>();
            // The inactive object replaces the first pool's prefab, and 3.5 s covers one 3 s
            // spawn.
            game.pool.pools[0].prefab = Host.KeepAsPrefab(go);
            Host.RunSeconds(3.5f);

            Transform animal = UnityEngine.Object.FindObjectOfType<AnimalBotBase>().transform;
            Vector3 start = animal.position;
            Host.RunSeconds(2);
            // Two seconds later the position must be finite and different from the start, so the
            // animal moved over the layer-8 ground.
            Assert.True(float.IsFinite(animal.position.x) && float.IsFinite(animal.position.z));
            Assert.NotEqual(start, animal.position);
        }

        [Fact]
        public void PreviewTurnsWhileAnArrowIsHeld()
        {
            World.Start();
            var go = new GameObject("Rotation");
            go.SetActive(false);
            var rotation = go.AddComponent<CustomizationCharacterRotation>();
            var model = new GameObject("Model").transform;
            var right = new GameObject("Right").AddComponent<EventTriggerCallbacks>();
            var left = new GameObject("Left").AddComponent<EventTriggerCallbacks>();
            Scenes.Set(rotation, "rotationObj", model);
            Scenes.Set(rotation, "rotationSpeed", 100f);
            Scenes.Set(rotation, "rightButton", right);
            Scenes.Set(rotation, "leftButton", left);
            go.SetActive(true);
            Host.RunFrame();

            right.OnPointerDown(new PointerEventData());
            Host.RunFrames(9);
            right.OnPointerUp(new PointerEventData());
            float turned = model.rotation.eulerAngles.y;
            // After nine held frames the model has turned 20°, and releasing the button stops it.
            Assert.Equal(20f, turned, 2);
            Host.RunFrames(5);
            Assert.Equal(turned, model.rotation.eulerAngles.y, 2);

            left.OnPointerDown(new PointerEventData());
            Host.RunFrames(19);
            left.OnPointerUp(new PointerEventData());
            // Holding left for nineteen frames turns it back 40°, past 0, and eulerAngles reports
            // the result of -20° as 340°.
            Assert.Equal(340f, model.rotation.eulerAngles.y, 2);
        }

        [Fact]
        public void NewConsortRecomputesPlayerStatsAndConsortSpawning()
        {
            GameScene game = World.StartGame(0);
            var go = new GameObject("Family");
            go.SetActive(false);
            var family = go.AddComponent<FamilyController>();
            family.makeFamily = new GameObject("Make Family").AddComponent<Button>();
            Text message = new GameObject("Message").AddComponent<Text>();
            family.message = message.gameObject.AddComponent<GUITextFadeOut>();
            var consorts = go.AddComponent<LevelDependentSpawner>();
            // The spawner spawns consorts named Wolf, and it reports one allowed consort before
            // any family is made.
            consorts.spawnTime = 50;
            Scenes.Set(consorts, "consortName", "Wolf");
            go.SetActive(true);
            Host.RunFrame();
            Assert.Equal(1, consorts.maxObjectCount);
            // The player is hurt first so that a later return to full health can be seen.
            game.player.GetHit(null, 5);
            Assert.Equal(game.player.MaxHealth - 5, game.player.Health);

            family.makeFamily.onClick.Invoke();
            // Making a family sets the consort limit to 0, brings health back to MaxHealth and
            // shows the message.
            Assert.Equal(0, consorts.maxObjectCount);
            Assert.Equal(game.player.MaxHealth, game.player.Health);
            Assert.Equal("You have a family now!", message.text);
        }

        private static AnimalBot SpawnWolf(GameScene game)
        {
            // 3.5 s covers the 3 s spawn interval; the first AnimalBot found is returned, or null
            // if none spawned.
            Host.RunSeconds(3.5f);
            return UnityEngine.Object.FindObjectOfType<AnimalBot>();
        }

    }
}
