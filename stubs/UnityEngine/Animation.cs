// Stand-in for the Unity engine: Animator and legacy Animation. There are no clips to run, so
// the Animator takes what the scripts ask and does nothing, and the Animation records the state
// last played for tests to read; an Animation state with a known clip length advances and ends
// as Unity's would.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) { }
        public void ResetTrigger(string name) { }
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
    }

    public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length { get; }
        public WrapMode wrapMode { get; }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
    }

    public class Animation : Behaviour
    {
        [SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
        Dictionary<string, AnimationState> states;

        // Recording: the state last played.
        public string LastPlayed { get; private set; }

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (states != null) return states;
                states = new Dictionary<string, AnimationState>();
                foreach (AnimationClip c in m_Animations) if (c != null) AddClip(c, c.name);
                return states;
            }
        }

        public void AddClip(AnimationClip c, string newName)
        {
            States[newName] = new AnimationState { clip = c, wrapMode = c != null ? c.wrapMode : WrapMode.Default };
            if (!m_Animations.Contains(c)) m_Animations.Add(c);
        }

        // With no clip of that name (there are no clips here) the state is made and "plays".
        public bool Play() => Play("");
        public bool Play(string animation)
        {
            if (!States.TryGetValue(animation, out AnimationState state))
                States[animation] = state = new AnimationState();
            foreach (AnimationState s in States.Values) if (s != state) { s.enabled = false; s.time = 0f; }
            if (!state.enabled) state.time = 0f;
            state.enabled = true;
            LastPlayed = animation;
            return true;
        }

        public void Stop() { foreach (var s in States.Values) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in States.Values) s.time = 0f; }
        public void Sample() { }

        internal override void EngineFrame()
        {
            foreach (AnimationState s in States.Values)
            {
                if (!s.enabled || s.length <= 0f) continue;
                s.time += Time.deltaTime * s.speed;
                if (s.time < s.length) continue;
                WrapMode mode = s.wrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong) s.time %= s.length;
                else if (mode == WrapMode.ClampForever) s.time = s.length;
                else { s.enabled = false; s.time = 0f; }
            }
        }
    }
}
