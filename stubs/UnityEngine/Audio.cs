// Stand-in for UnityEngine.AudioSource and AudioListener: play state and a play position that follows the (unscaled) frame clock.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        float position;
        bool paused;

        public AudioClip clip { get; set; }
        /// <summary>
        /// Volume and mute are only stored, because this stub makes no sound. In Unity they scale
        /// or silence the source's output.
        /// </summary>
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }

        public float time
        {
            get { return position; }
            set { position = Mathf.Max(0f, value); }
        }

        public void Play()
        {
            if (isPlaying) position = 0f;
            paused = false;
            isPlaying = clip != null;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            isPlaying = false;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            paused = false;
            position = 0f;
        }

        internal override void EngineUpdate()
        {
            if (!isPlaying) return;
            position += Time.unscaledDeltaTime * pitch;
            float length = clip != null ? clip.length : 0f;
            if (length <= 0f || position < length) return;
            if (loop) position %= length;
            else Stop();
        }
    }
}
