// Stand-in for Unity's legacy Animation component: named states whose time runs on the frame clock while they play (the clips hold no curves).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public float weight;
        public bool enabled;
        public WrapMode wrapMode;

        public string name => clip.name;
        public float length { get { return clip.length; } set { clip.length = value; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
    }

    public class Animation : Behaviour
    {
        private readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip;

        public AnimationState this[string name] => states.Find(s => s.name == name);

        public bool isPlaying => states.Exists(s => s.enabled);

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        // Stand-in only: the clips the scene's Animation holds; the first one added becomes the default clip.
        public AnimationState AddClip(string name, float length)
        {
            AnimationState state = new AnimationState { clip = new AnimationClip { name = name, length = length } };
            states.Add(state);
            if (clip == null) clip = state.clip;
            return state;
        }

        public bool Play() => clip != null && Play(clip.name);

        // Like Unity: the other states stop; a state that is already playing goes on from its current time.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            foreach (AnimationState s in states)
            {
                if (s != state && s.enabled)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
            state.enabled = true;
            state.weight = 1f;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public void Rewind()
        {
            foreach (AnimationState s in states) s.time = 0f;
        }

        // Applies the playing states' pose at their current time; the stand-in's clips animate no properties.
        public void Sample() { }

        internal override void EngineUpdate()
        {
            foreach (AnimationState s in states)
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                bool once = s.wrapMode == WrapMode.Default || s.wrapMode == WrapMode.Once;
                if (once && (s.time >= s.length || s.time < 0f))
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }
    }
}
