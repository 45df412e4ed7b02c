// Stand-in for the Unity engine: audio. No sound is made; sources keep their playing state and
// play position (in real time, as Unity's audio) so scripts and tests can read them.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float m_Length;
        public AudioClip(string name, float length) { this.name = name; m_Length = length; }
        public float length => m_Length;
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_PlayOnAwake = true;
        bool playing, paused;
        float position;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public float time { get => position; }
        // As Unity: false without a clip, while paused, or once a non-looping clip has ended.
        public bool isPlaying => playing && !paused;

        // Recording for tests: how many times Play was accepted.
        public int PlayCount { get; private set; }

        bool CanPlay()
        {
            if (isActiveAndEnabled) return true;
            Debug.LogWarning("Can not play a disabled audio source");
            return false;
        }

        public void Play()
        {
            if (!CanPlay()) return;
            PlayCount++;
            playing = m_Clip != null;
            paused = false;
            position = 0f;
        }

        public void Stop() { playing = paused = false; position = 0f; }
        public void Pause() { if (playing) paused = true; }

        internal override void EngineEnable() { if (m_PlayOnAwake && m_Clip != null) Play(); }
        internal override void EngineDisable() => Stop();
        internal override void EngineFrame()
        {
            if (AudioListener.pause) return;
            float dt = Time.unscaledDeltaTime;
            if (!playing || paused) return;
            position += dt * Math.Abs(m_Pitch);
            if (m_Clip != null && position >= m_Clip.length) { playing = false; position = 0f; }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        // The snapshot last transitioned to (what the mixer is playing); cleared by Engine.Reset.
        public static AudioMixerSnapshot Current;

        public AudioMixerSnapshot(string name) { this.name = name; }
        public void TransitionTo(float timeToReach)
        {
            Current = this;
        }
    }
}
