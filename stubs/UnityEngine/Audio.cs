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
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public int samples => (int)(m_Length * frequency);
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip(name, lengthSamples / (float)frequency) { frequency = frequency, channels = channels };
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
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] bool m_IgnoreListenerPause;
        bool playing, paused;
        float position, delay, oneShotLeft;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = Mathf.Clamp(value, -3f, 3f); }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool ignoreListenerPause { get => m_IgnoreListenerPause; set => m_IgnoreListenerPause = value; }
        public float time { get => position; set => position = Math.Max(0f, value); }
        // As Unity: false without a clip, while paused, or once a non-looping clip has ended.
        public bool isPlaying => playing && !paused || oneShotLeft > 0f;

        // Recording for tests: how many times Play / PlayOneShot were accepted, and the last clip.
        public int PlayCount { get; private set; }
        public AudioClip LastPlayedClip { get; private set; }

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
            LastPlayedClip = m_Clip;
            playing = m_Clip != null;
            paused = false;
            position = 0f;
            delay = 0f;
        }

        public void Play(ulong delaySamples) { Play(); delay = delaySamples / 44100f; }
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            if (!CanPlay()) return;
            PlayCount++;
            LastPlayedClip = oneShot;
            oneShotLeft = Math.Max(oneShotLeft, oneShot.length);
        }

        public void Stop() { playing = paused = false; position = delay = oneShotLeft = 0f; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { paused = false; }

        internal override void EngineEnable() { if (m_PlayOnAwake && m_Clip != null) Play(); }
        internal override void EngineDisable() => Stop();
        internal override void EngineFrame()
        {
            if (AudioListener.pause && !m_IgnoreListenerPause) return;
            float dt = Time.unscaledDeltaTime;
            if (oneShotLeft > 0f) oneShotLeft = Math.Max(0f, oneShotLeft - dt);
            if (!playing || paused) return;
            if (delay > 0f) { delay -= dt; return; }
            position += dt * Math.Abs(m_Pitch);
            if (m_Clip != null && position >= m_Clip.length)
            {
                if (m_Loop && m_Clip.length > 0f) position %= m_Clip.length;
                else { playing = false; position = 0f; }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        // The snapshot last transitioned to (what the mixer is playing); cleared by Engine.Reset.
        public static AudioMixerSnapshot Current;
        public float LastTransitionTime { get; private set; }

        public AudioMixerSnapshot(string name) { this.name = name; }
        public void TransitionTo(float timeToReach)
        {
            Current = this;
            LastTransitionTime = timeToReach;
        }
    }
}
