// Stand-in for the Unity engine (not Unity's code): immediate-mode GUI and Gizmos (draw nothing; a GUI.Button answers
// a host click), WWW and UnityWebRequest (a real HTTP GET that does not block frames) and the video namespace
// (declared only).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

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

        // Host.ClickGUI's point, until the OnGUI pass after it ends.
        internal static Vector2? click;

        // Nothing is drawn; the first button whose rect holds the host's click takes it and answers true.
        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            if (click == null || click.Value.x < position.x || click.Value.x >= position.x + position.width
                || click.Value.y < position.y || click.Value.y >= position.y + position.height)
            {
                return false;
            }
            click = null;
            return true;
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
        private static readonly HttpClient client = new HttpClient();
        private readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = Get(url);
        }

        public bool isDone { get { return download.IsCompleted; } }

        // The picture's bytes are not decoded: a blank placeholder.
        public Texture2D texture { get { return new Texture2D(); } }

        // Runs on the thread pool; a bad address or a failed request ends faulted.
        internal static Task<byte[]> Get(string url)
        {
            return Task.Run(() => client.GetByteArrayAsync(url));
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private readonly string url;
        private Task<byte[]> download;

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }

        public bool isDone { get { return download != null && download.IsCompleted; } }

        // What was received, as text; empty until done or when the request failed.
        public DownloadHandler downloadHandler
        {
            get { return new DownloadHandler(isDone && download.Status == TaskStatus.RanToCompletion ? Encoding.UTF8.GetString(download.Result) : ""); }
        }

        public void SendWebRequest()
        {
            download = WWW.Get(url);
        }
    }

    public class DownloadHandler
    {
        internal DownloadHandler(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
    }
}
