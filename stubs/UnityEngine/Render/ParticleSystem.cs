// Stand-in for Unity's ParticleSystem and Animator (UnityEngine): settings and play state, no simulation.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] int maxParticles = 1000;
        [SerializeField] Vector3 shapeScale = Vector3.one;

        public bool isPlaying { get; private set; }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        /// <summary>
        /// Unity's Play also starts child systems by default; this only marks the system itself as
        /// playing.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        // Fast-forwards, then leaves the system paused, as Unity does.
        public void Simulate(float t)
        {
            // The time t is ignored here, whereas Unity advances the particles by t seconds before
            // pausing.
            isPlaying = false;
        }

        // The modules are views that write through to their system.
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public int maxParticles
            {
                get { return system.maxParticles; }
                set { system.maxParticles = value; }
            }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public Vector3 scale
            {
                get { return system.shapeScale; }
                set { system.shapeScale = value; }
            }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
    }
}
