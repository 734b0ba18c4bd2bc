// Stand-in for Unity's AudioSource, AudioClip and AudioListener: silent; a played clip counts as playing for its length in game time.
using System;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public partial class AudioClip : Object
    {
        [SerializeField] float m_Length = 1f;
        [SerializeField] int m_Channels = 2;
        [SerializeField] int m_Frequency = 44100;

        public float length { get { return m_Length; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        public int samples { get { return (int)(m_Length * m_Frequency); } }
        /// <summary>
        /// Always Loaded in this stub; Unity reports the real load state.
        /// </summary>
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool preloadAudioData { get { return true; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            c.m_Channels = channels;
            c.m_Frequency = frequency;
            c.m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return c;
        }
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public partial class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] int m_Priority = 128;
        [SerializeField] float m_SpatialBlend;

        bool playing;
        bool paused;
        float playStart;
        float pausedAt;
        float oneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public int priority { get { return m_Priority; } set { m_Priority = value; } }
        public float spatialBlend { get { return m_SpatialBlend; } set { m_SpatialBlend = value; } }
        public bool ignoreListenerPause { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool bypassEffects { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public float panStereo { get; set; }

        float Length { get { return m_Clip != null ? m_Clip.length : 0f; } }
        float Elapsed { get { return ((paused ? pausedAt : Time.time) - playStart) * Math.Abs(m_Pitch); } }

        public bool isPlaying
        {
            get
            {
                if (Time.time < oneShotEnd) return true;
                if (!playing || paused || m_Clip == null) return false;
                return m_Loop || Elapsed < Length;
            }
        }

        public float time
        {
            get
            {
                if (!playing || m_Clip == null) return 0f;
                float e = Elapsed;
                return Length > 0f ? (m_Loop ? e % Length : Math.Min(e, Length)) : 0f;
            }
            set { playStart = (paused ? pausedAt : Time.time) - value / Math.Max(Math.Abs(m_Pitch), 0.0001f); }
        }

        public int timeSamples
        {
            get { return m_Clip != null ? (int)(time * m_Clip.frequency) : 0; }
            set { if (m_Clip != null && m_Clip.frequency > 0) time = (float)value / m_Clip.frequency; }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            playStart = Time.time;
        }
        /// <summary>
        /// The delay is ignored and play starts at once, while Unity waits that many samples.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay)
        {
            Play();
            playStart = Time.time + delay;
        }
        /// <summary>
        /// The scheduled time is ignored; Unity starts on the audio clock at that time.
        /// </summary>
        public void PlayScheduled(double time) { Play(); }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // Only extends isPlaying for the clip's length; volumeScale is ignored.
            if (clip == null) return;
            oneShotEnd = Math.Max(oneShotEnd, Time.time + clip.length);
        }
        public void Stop()
        {
            playing = false;
            paused = false;
            oneShotEnd = float.NegativeInfinity;
        }
        public void Pause()
        {
            if (playing && !paused)
            {
                paused = true;
                pausedAt = Time.time;
            }
        }
        public void UnPause()
        {
            if (paused)
            {
                playStart += Time.time - pausedAt;
                paused = false;
            }
        }

        /// <summary>
        /// Both overloads do nothing, while Unity creates a temporary object that plays the clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
