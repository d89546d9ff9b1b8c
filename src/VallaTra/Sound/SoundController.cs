/*
 * Plays named clips through a fixed pool of AudioSources. Awake publishes this component in the
 * static Instance and indexes the clip list by asset name. Play uses the first source that is not
 * already playing.
 */
namespace VallaTra.Sound {
    using System.Collections.Generic;
    using UnityEngine;

    public class SoundController : MonoBehaviour
    {
        [SerializeField]
        private AudioSource[] sources;
        [SerializeField]
        private AudioClip[] sounds;
        private Dictionary<string, AudioClip> soundDictionary;
        public static SoundController Instance;

        
        private void Awake()
        {
            Instance = this;
            soundDictionary = new Dictionary<string, AudioClip>();
            for (int i = 0; i < sounds.Length; i++)
            {
                // Two clips with the same name make Dictionary.Add throw during Awake.
                soundDictionary.Add(sounds[i].name, sounds[i]);
            }
        }

        public void Play(string sound, float volume = 1, float pitch = 1)
        {
            // If every source is busy, the sound is dropped. An unknown name also plays nothing,
            // and either way the loop stops at the first idle source.
            for (int i = 0; i < sources.Length; i++)
            {
                if (!sources[i].isPlaying)
                {
                    AudioClip clip;
                    soundDictionary.TryGetValue(sound, out clip);
                    if (clip != null)
                    {
                        // The pitch stays on the source for later clips, while the volume applies
                        // only to this one-shot.
                        sources[i].pitch = pitch;
                        sources[i].PlayOneShot(clip, volume);
                    }
                    break;
                }
            }
        }
    }
}
