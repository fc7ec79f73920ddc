// Stand-in for Unity's UnityEngine.ParticleSystem: records Play/Stop and the obsolete emissionRate/startLifetime; no particles.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10f;
        public float startLifetime { get; set; } = 5f;

        [NonSerialized] private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play()
        {
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
        }

        /// <summary>
        /// Emits nothing here; Unity spawns count particles at once.
        /// </summary>
        public void Emit(int count)
        {
        }
    }
}
