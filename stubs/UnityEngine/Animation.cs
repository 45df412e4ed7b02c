// Stand-in for the Unity engine: Animator and legacy Animation. There are no clips to run, so
// both record what the scripts ask (triggers, parameters, played states) for tests to read;
// an Animation state with a known clip length advances and ends as Unity's would.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get; set; }

        // Recording: every call ("SetTrigger X", "ResetTrigger X", "Play X", "SetBool X True", ...),
        // the last trigger set, the triggers set and not reset, the state last played.
        public readonly List<string> History = new List<string>();
        public string LastTrigger { get; private set; }
        public string CurrentState { get; private set; }
        public IReadOnlyCollection<string> ActiveTriggers => triggers;
        public bool IsTriggerSet(string name) => triggers.Contains(name);

        public void SetTrigger(string name) { triggers.Add(name); LastTrigger = name; History.Add("SetTrigger " + name); }
        public void ResetTrigger(string name) { triggers.Remove(name); History.Add("ResetTrigger " + name); }
        public void SetBool(string name, bool value) { parameters[name] = value; History.Add($"SetBool {name} {value}"); }
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) ? (bool)v : triggers.Contains(name);
        public void SetFloat(string name, float value) { parameters[name] = value; History.Add($"SetFloat {name} {value}"); }
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0f;
        public void SetInteger(string name, int value) { parameters[name] = value; History.Add($"SetInteger {name} {value}"); }
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { CurrentState = stateName; History.Add("Play " + stateName); }
        public void Rebind() { parameters.Clear(); triggers.Clear(); CurrentState = null; History.Add("Rebind"); }

        // Unity resets the controller's parameters when the animator is disabled.
        internal override void EngineDisable()
        {
            if (keepAnimatorControllerStateOnDisable) return;
            parameters.Clear();
            triggers.Clear();
            CurrentState = null;
        }
    }

    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public AnimationClip() { }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    public class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
    }

    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
        [SerializeField] bool m_PlayAutomatically = true;
        [SerializeField] WrapMode m_WrapMode;
        Dictionary<string, AnimationState> states;

        // Recording: the state last played and every call ("Play Ini", "Stop", "Rewind", "Sample").
        public string LastPlayed { get; private set; }
        public readonly List<string> History = new List<string>();

        public AnimationClip clip { get => m_Animation; set => m_Animation = value; }
        public bool playAutomatically { get => m_PlayAutomatically; set => m_PlayAutomatically = value; }
        public WrapMode wrapMode { get => m_WrapMode; set => m_WrapMode = value; }
        public bool isPlaying { get { foreach (var s in States.Values) if (s.enabled) return true; return false; } }
        public bool IsPlaying(string name) => States.TryGetValue(name, out AnimationState s) && s.enabled;
        public AnimationState this[string name] => States.TryGetValue(name, out AnimationState s) ? s : null;
        public int GetClipCount() => States.Count;
        public IEnumerator GetEnumerator() => new List<AnimationState>(States.Values).GetEnumerator();

        Dictionary<string, AnimationState> States
        {
            get
            {
                if (states != null) return states;
                states = new Dictionary<string, AnimationState>();
                foreach (AnimationClip c in m_Animations) if (c != null) AddClip(c, c.name);
                if (m_Animation != null && !states.ContainsKey(m_Animation.name)) AddClip(m_Animation, m_Animation.name);
                return states;
            }
        }

        public void AddClip(AnimationClip c, string newName)
        {
            States[newName] = new AnimationState { name = newName, clip = c, wrapMode = c != null ? c.wrapMode : WrapMode.Default };
            if (!m_Animations.Contains(c)) m_Animations.Add(c);
        }

        // With no clip of that name (there are no clips here) the state is made and "plays".
        public bool Play() => Play(m_Animation != null ? m_Animation.name : "");
        public bool Play(string animation)
        {
            if (!States.TryGetValue(animation, out AnimationState state))
                States[animation] = state = new AnimationState { name = animation };
            foreach (AnimationState s in States.Values) if (s != state) { s.enabled = false; s.time = 0f; }
            if (!state.enabled) state.time = 0f;
            state.enabled = true;
            LastPlayed = animation;
            History.Add("Play " + animation);
            return true;
        }

        public void Stop() { foreach (var s in States.Values) { s.enabled = false; s.time = 0f; } History.Add("Stop"); }
        public void Stop(string name) { if (States.TryGetValue(name, out var s)) { s.enabled = false; s.time = 0f; } History.Add("Stop " + name); }
        public void Rewind() { foreach (var s in States.Values) s.time = 0f; History.Add("Rewind"); }
        public void Rewind(string name) { if (States.TryGetValue(name, out var s)) s.time = 0f; History.Add("Rewind " + name); }
        public void Sample() => History.Add("Sample");

        internal override void EngineEnable() { if (m_PlayAutomatically && m_Animation != null) Play(); }
        internal override void EngineFrame()
        {
            foreach (AnimationState s in States.Values)
            {
                if (!s.enabled || s.length <= 0f) continue;
                s.time += Time.deltaTime * s.speed;
                if (s.time < s.length) continue;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : m_WrapMode;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong) s.time %= s.length;
                else if (mode == WrapMode.ClampForever) s.time = s.length;
                else { s.enabled = false; s.time = 0f; }
            }
        }
    }
}
