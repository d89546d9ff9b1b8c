// Stand-in for the Unity engine (not Unity's code): quality levels and the screen size.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private const int DefaultLevel = 2;
        private static readonly string[] levelNames = { "Low", "Medium", "High" };
        private static int level = DefaultLevel;

        static QualitySettings()
        {
            Host.Resetting += () => level = DefaultLevel;
        }

        public static string[] names
        {
            get { return (string[])levelNames.Clone(); }
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index)
        {
            SetQualityLevel(index, true);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = Mathf.Clamp(index, 0, levelNames.Length - 1);
        }
    }

    /// <summary>
    /// Always 1280 by 720 in this stub, while Unity reports the actual screen or window size.
    /// </summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }
}
