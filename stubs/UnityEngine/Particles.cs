// Stand-in for UnityEngine.ParticleSystem: holds its settings and its play state on the game clock; no particles are drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;

            public MinMaxGradient(Color color) { this.color = color; gradient = null; }
            public MinMaxGradient(Gradient gradient) { color = Color.white; this.gradient = gradient; }

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration { get { return system.m_Duration; } set { system.m_Duration = value; } }
            public bool loop { get { return system.m_Loop; } set { system.m_Loop = value; } }
            public float startLifetime { get { return system.m_StartLifetime; } set { system.m_StartLifetime = value; } }
            public int maxParticles { get { return system.m_MaxParticles; } set { system.m_MaxParticles = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.m_ColorOverLifetimeEnabled; } set { system.m_ColorOverLifetimeEnabled = value; } }
            public MinMaxGradient color { get { return system.m_ColorOverLifetime; } set { system.m_ColorOverLifetime = value; } }
        }

        private float m_Duration = 5f;
        private bool m_Loop = true;
        private float m_StartLifetime = 5f;
        private int m_MaxParticles = 1000;
        private bool m_ColorOverLifetimeEnabled;
        private MinMaxGradient m_ColorOverLifetime = Color.white;

        private bool playing;
        private float playStartTime;

        public MainModule main => new MainModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        [System.Obsolete("maxParticles property is deprecated. Use main.maxParticles instead.")]
        public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }

        // Playing while it emits (a looping system until it is stopped, another for its duration) and while its last particles live.
        public bool isPlaying => playing && (m_Loop || Time.time - playStartTime < m_Duration + m_StartLifetime);

        /// <summary>
        /// Nothing starts this stub on its own: it stays stopped until Play is called. Unity starts
        /// a system by itself when main.playOnAwake is set, which is its default.
        /// </summary>
        public void Play()
        {
            if (isPlaying) return;
            playing = true;
            playStartTime = Time.time;
        }

        public void Stop() { playing = false; }
    }
}
