// Stand-in for the Unity engine (not Unity's code): Application and Debug (lines go to the console and Host.Log).
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        private static string m_PersistentDataPath;

        // Set by Host.SetPersistentDataPath; else a folder per program under the user's local data. Created on use.
        public static string persistentDataPath
        {
            get
            {
                if (m_PersistentDataPath == null)
                {
                    string home = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    Assembly entry = Assembly.GetEntryAssembly();
                    m_PersistentDataPath = Path.Combine(home.Length > 0 ? home : Path.GetTempPath(), "UnityStandIn",
                        entry != null ? entry.GetName().Name : "Game");
                }
                Directory.CreateDirectory(m_PersistentDataPath);
                return m_PersistentDataPath;
            }
            internal set { m_PersistentDataPath = value; }
        }

        public static bool isPlaying { get { return true; } }

        // Sends OnApplicationQuit to the components of active objects; the host decides what happens next.
        public static void Quit() { Runtime.Quit(); }

        public static void OpenURL(string url) { Runtime.Write("OpenURL: " + url); }
    }

    public static class Debug
    {
        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Runtime.Write(Text(message)); }

        public static void LogError(object message) { Runtime.Write("Error: " + Text(message)); }

        public static void LogException(Exception exception) { Runtime.Write("Exception: " + exception); }
    }
}
