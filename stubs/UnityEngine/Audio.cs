// Stand-in for Unity's UnityEngine.AudioSource and AudioClip: they record what was played and make no sound.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;

        [NonSerialized] public AudioClip LastPlayed;
        [NonSerialized] public int PlayCount;
        [NonSerialized] private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            Record(clip);
            _playing = true;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Record(clip);
        }

        public void Stop()
        {
            _playing = false;
        }

        private void Record(AudioClip played)
        {
            LastPlayed = played;
            PlayCount++;
        }
    }
}
