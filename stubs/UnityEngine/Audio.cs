// Stand-in for the Unity engine (not Unity's code): audio plays nothing but a played sound is logged; clips are blank placeholders of length 0.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        [SerializeField]
        private float m_Pitch = 1f;

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        // Clips have length 0, so nothing is still playing.
        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Runtime.Write("Sound: " + clip.name + (volumeScale == 1f ? "" : " at volume " + volumeScale.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture)));
        }
    }

    public class AudioListener : Behaviour
    {
        static AudioListener()
        {
            Host.Resetting += () => volume = 1f;
        }

        public static float volume { get; set; } = 1f;
    }
}
