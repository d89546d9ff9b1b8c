// Stand-in for the Unity engine (not Unity's code): immediate-mode GUI and Gizmos (draw nothing), WWW,
// UnityWebRequest and the video namespace (declared only).
using System;

namespace UnityEngine
{
    [Serializable]
    public class GUIStyle
    {
    }

    public static class GUI
    {
        public static int depth { get; set; }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        // Nothing is drawn, so nothing is pressed.
        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            return false;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public class WWW
    {
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
    }
}
