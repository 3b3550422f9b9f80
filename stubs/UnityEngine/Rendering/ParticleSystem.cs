// Stand-in for UnityEngine: particles - a ParticleSystem that keeps its playing state, time and emission (nothing is drawn).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        internal float duration = 5f;
        internal bool loop;
        internal bool emissionEnabled = true;
        internal int particleCount;
        public float emissionRate = 10f;
        bool _playing;
        float _start;

        public EmissionModule emission { get { return new EmissionModule { system = this }; } }

        // Stops by itself after its duration unless it loops.
        public bool isPlaying { get { return _playing && (loop || Time.time - _start < duration); } }

        public float time
        {
            get { return isPlaying ? (Time.time - _start) % duration : 0f; }
            set { _start = Time.time - value; }
        }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
            {
                if (!ps.isPlaying)
                    ps._start = Time.time;
                ps._playing = true;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
                ps._playing = false;
        }

        public void Clear(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
                ps.particleCount = 0;
        }

        /// <summary>
        /// Particles never die here, so particleCount only grows until Clear; Unity removes each
        /// particle when its lifetime ends.
        /// </summary>
        public void Emit(int count) { particleCount += count; }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
    }
}
