// Stand-in for Unity's UnityEngine.AudioSource and AudioClip: the source counts its plays and makes no sound.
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

        [NonSerialized] public int PlayCount;
        [NonSerialized] private bool _playing;

        public bool isPlaying
        {
            // Stays true after Play until Stop is called, whereas Unity clears it when the clip
            // ends.
            get { return _playing; }
        }

        public void Play()
        {
            Record();
            _playing = true;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Record();
        }

        public void Stop()
        {
            _playing = false;
        }

        private void Record()
        {
            PlayCount++;
        }
    }
}
