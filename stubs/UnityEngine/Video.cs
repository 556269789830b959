// Stand-in for UnityEngine.Video: a player that prepares its clip in one frame and plays it on the real-time clock; nothing is decoded or drawn.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;

        private VideoClip m_Clip;
        private bool preparing;

        public RenderTexture targetTexture;
        public bool isLooping;
        public double time;

        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public VideoClip clip
        {
            get { return m_Clip; }
            set
            {
                if (value == m_Clip) return;
                Stop();
                m_Clip = value;
            }
        }

        public void Prepare()
        {
            if (m_Clip != null && !isPrepared) preparing = true;
        }

        // Like Unity: playing an unprepared clip prepares it first.
        public void Play()
        {
            if (m_Clip == null) return;
            Prepare();
            isPlaying = true;
        }

        public void Pause() { isPlaying = false; }

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
            preparing = false;
            time = 0;
        }

        internal override void EngineUpdate()
        {
            if (preparing)
            {
                preparing = false;
                isPrepared = true;
                if (prepareCompleted != null) prepareCompleted(this);
                return;
            }
            if (!isPlaying || !isPrepared) return;
            time += Time.unscaledDeltaTime;
            // No end event is raised; Unity's VideoPlayer raises loopPointReached when playback
            // reaches the clip's end.
            if (time >= m_Clip.length)
            {
                if (isLooping) time -= m_Clip.length;
                else isPlaying = false;
            }
        }
    }
}
