using System;
using System.IO;
using Example;
using UnityEngine;
using VallaTra.Data;
using VallaTra.Data.Levels;

// The engine stand-in is one static world: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace VallaTra.Tests
{
    /// <summary>
    /// Plays the host's part for a test: a fresh engine writing to a temporary folder, and the shipped game data
    /// in a GameData object with its SaveData, as the scene holds them.
    /// </summary>
    internal static class World
    {
        public static string Start()
        {
            Host.Reset();
            string folder = Path.Combine(Path.GetTempPath(), "vallatra-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Host.SetPersistentDataPath(folder);
            return folder;
        }

        /// <summary>
        /// The start's game scene past its first launch, with at most so many animals, before its first frame.
        /// </summary>
        public static GameScene BuildGame(int animals = 0)
        {
            Start();
            GameScene game = Scenes.BuildGame();
            game.gameData.customiztionData.firstLaunch = false;
            game.animals.maxObjectCount = animals;
            return game;
        }

        /// <summary>
        /// The same, run to its first frame.
        /// </summary>
        public static GameScene StartGame(int animals = 0)
        {
            GameScene game = BuildGame(animals);
            Host.RunFrame();
            return game;
        }

        /// <summary>
        /// Makes the level of type T the only least-started one, walks to the first giver and accepts.
        /// </summary>
        public static void AcceptQuest<T>(GameScene game) where T : Level
        {
            foreach (Level level in game.gameData.levelData.levels)
            {
                level.startedTimes = level is T ? 0 : 1;
            }
            MoveTo(game.player, game.questGivers[0].transform.position);
            MoveTo(game.player, Vector3.zero);
            game.acceptButton.onClick.Invoke();
            Host.RunFrame();
        }

        public static void MoveTo(Component body, Vector3 position)
        {
            body.transform.position = position;
            Host.RunFrame();
        }

        /// <summary>
        /// Fills serialized fields by name, given in pairs.
        /// </summary>
        public static void Set(object target, params object[] fieldsAndValues)
        {
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
            {
                Scenes.Set(target, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
            }
        }

        public static GameData LoadGameData()
        {
            return Example.Scenes.LoadGameData();
        }
    }
}
