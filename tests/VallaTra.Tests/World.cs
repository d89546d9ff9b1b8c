using System;
using System.IO;
using UnityEngine;
using VallaTra.Data;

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

        public static GameData LoadGameData()
        {
            return Example.Scenes.LoadGameData();
        }
    }
}
