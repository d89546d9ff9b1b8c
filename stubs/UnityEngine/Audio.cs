// Stand-in for the Unity engine (not Unity's code): audio plays nothing; clips are blank placeholders of length 0.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length
        {
            get { return 0f; }
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;

        [SerializeField]
        private float m_Volume = 1f;

        [SerializeField]
        private float m_Pitch = 1f;

        [SerializeField]
        private bool m_Loop;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        // Clips have length 0, so only a looping clip is still playing after Play.
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = m_Clip != null && m_Loop;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        // Over at once (length 0).
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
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
