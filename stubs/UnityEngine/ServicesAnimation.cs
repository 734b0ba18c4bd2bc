// Stand-in for Unity's Animator, Animation, AnimationClip, AnimationCurve and ParticleSystem: state kept as plain data; a played clip or effect counts as playing for its length in game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds animation and particle state as plain data and derives playback progress from game
    /// time when asked; nothing is sampled, blended or simulated.
    /// </summary>
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public partial class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Always empty here, unlike Unity, which lists the clips the controller uses.
        /// </summary>
        public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }

    public partial struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal int m_ShortName;
        internal int m_Tag;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal bool m_Loop;

        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == m_FullPath || h == m_ShortName; }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_ShortName; } }
        public int nameHash { get { return m_FullPath; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        /// <summary>
        /// Fixed at 1 in this stub, unlike Unity, which reports the state's speed.
        /// </summary>
        public float speed { get { return 1f; } }
        public bool loop { get { return m_Loop; } }
    }

    public partial class Animator : Behaviour
    {
        // Length in seconds given to every state, since no clips are loaded.
        const float StateLength = 1f;

        [SerializeField] RuntimeAnimatorController m_Controller;
        [SerializeField] bool m_ApplyRootMotion;
        [SerializeField] float m_Speed = 1f;
        [SerializeField] AnimatorCullingMode m_CullingMode;
        [SerializeField] AnimatorUpdateMode m_UpdateMode;

        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly HashSet<int> triggers = new HashSet<int>();
        int stateHash;
        float stateStart;

        public static int StringToHash(string name)
        {
            // stable FNV-1a, so the same name gives the same hash in every run
            uint h = 2166136261;
            foreach (char c in name ?? "") h = (h ^ c) * 16777619;
            return (int)h;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
        public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
        public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
        public bool isInitialized { get { return true; } }
        public int layerCount { get { return 1; } }
        public bool hasBoundPlayables { get { return true; } }

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        /// <summary>
        /// The damping arguments are ignored and the value is set at once, unlike Unity, which
        /// moves it toward the target over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return ints.TryGetValue(id, out v) ? v : 0; }
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return bools.TryGetValue(id, out v) && v; }
        /// <summary>
        /// Triggers stay set until ResetTrigger or Rebind, since no transition ever consumes them,
        /// unlike Unity, which resets a trigger when a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { triggers.Add(id); }
        public void ResetTrigger(string name) { triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { triggers.Remove(id); }
        public bool IsParameterControlledByCurve(string name) { return false; }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            stateHash = stateNameHash;
            if (float.IsNegativeInfinity(normalizedTime)) normalizedTime = 0f;
            stateStart = Time.time - normalizedTime * StateLength;
        }
        /// <summary>
        /// The transition duration is ignored and the state switches at once, so IsInTransition is
        /// always false.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
        public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_FullPath = stateHash;
            info.m_ShortName = stateHash;
            info.m_Length = StateLength;
            info.m_NormalizedTime = (Time.time - stateStart) * m_Speed / StateLength;
            return info;
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }
        public float GetLayerWeight(int layerIndex) { return layerIndex == 0 ? 1f : 0f; }
        /// <summary>
        /// Ignored in this stub, unlike Unity, which stores the weight for that layer.
        /// </summary>
        public void SetLayerWeight(int layerIndex, float weight) { }
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : ""; }
        public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
        public void Rebind()
        {
            floats.Clear();
            ints.Clear();
            bools.Clear();
            triggers.Clear();
            stateHash = 0;
            stateStart = Time.time;
        }
        /// <summary>
        /// Does nothing here, unlike Unity, which advances the animator by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }
    }

    public partial class AnimationClip : Object
    {
        [SerializeField] float m_Length = 1f;
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] bool m_Legacy = true;
        [SerializeField] float m_FrameRate = 60f;

        public float length { get { return m_Length; } set { m_Length = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public bool legacy { get { return m_Legacy; } set { m_Legacy = value; } }
        public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }
        public bool isLooping { get { return m_WrapMode == WrapMode.Loop || m_WrapMode == WrapMode.PingPong; } }
        public bool empty { get { return false; } }
        /// <summary>
        /// Does nothing here, unlike Unity, which poses the object at that time in the clip.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public partial class AnimationState
    {
        internal float startTime;
        internal bool playing;

        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public float speed { get; set; } = 1f;
        public float weight { get; set; } = 1f;
        public bool enabled { get { return playing; } set { playing = value; } }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
        public float length { get { return clip != null ? clip.length : 1f; } }
        public float time
        {
            get { return playing ? (Time.time - startTime) * speed : 0f; }
            set { startTime = Time.time - (speed != 0f ? value / speed : 0f); }
        }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        internal bool IsRunning
        {
            get
            {
                if (!playing) return false;
                WrapMode m = wrapMode != WrapMode.Default ? wrapMode : (clip != null ? clip.wrapMode : WrapMode.Default);
                if (m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever) return true;
                return Math.Abs(time) < length;
            }
        }
    }

    public partial class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Clip;
        [SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] bool m_PlayAutomatically = true;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }
        public bool animatePhysics { get; set; }

        // A state for any name asked for (clips are not loaded, so each state stands in for its clip).
        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                AnimationState s;
                if (!states.TryGetValue(name, out s))
                {
                    s = new AnimationState();
                    s.name = name;
                    s.clip = FindClip(name);
                    states[name] = s;
                }
                return s;
            }
        }

        AnimationClip FindClip(string name)
        {
            if (m_Clip != null && m_Clip.name == name) return m_Clip;
            foreach (AnimationClip c in m_Clips)
                if (c != null && c.name == name) return c;
            return null;
        }

        string DefaultName { get { return m_Clip != null ? m_Clip.name : ""; } }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states.Values)
                    if (s.IsRunning) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s;
            return states.TryGetValue(name, out s) && s.IsRunning;
        }

        public bool Play() { return Play(DefaultName, PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return Play(DefaultName, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        /// <summary>
        /// Stops every state whatever the mode or layer and always returns true, unlike Unity,
        /// which returns false when no animation has that name.
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            foreach (AnimationState other in states.Values) other.playing = false;
            AnimationState s = this[animation];
            if (s.wrapMode == WrapMode.Default) s.wrapMode = m_WrapMode;
            s.playing = true;
            s.startTime = Time.time;
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }
        /// <summary>
        /// Starts the animation at once, unlike Unity, which waits for the current animations to
        /// finish.
        /// </summary>
        public AnimationState PlayQueued(string animation) { Play(animation); return this[animation]; }
        /// <summary>
        /// Does nothing here, unlike Unity, which fades the animation's weight toward the target.
        /// </summary>
        public void Blend(string animation) { }
        public void Blend(string animation, float targetWeight) { }

        public void Stop()
        {
            foreach (AnimationState s in states.Values) s.playing = false;
        }
        public void Stop(string name)
        {
            AnimationState s;
            if (states.TryGetValue(name, out s)) s.playing = false;
        }
        public void Rewind()
        {
            foreach (AnimationState s in states.Values) s.startTime = Time.time;
        }
        public void Rewind(string name)
        {
            AnimationState s;
            if (states.TryGetValue(name, out s)) s.startTime = Time.time;
        }
        public void Sample() { }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            List<AnimationClip> list = new List<AnimationClip>(m_Clips);
            list.Add(clip);
            m_Clips = list.ToArray();
            this[newName].clip = clip;
        }
        /// <summary>
        /// Only drops the state, so the clip stays in the clip list and GetClipCount still counts
        /// it, unlike Unity, which removes the clip.
        /// </summary>
        public void RemoveClip(string clipName) { states.Remove(clipName); }
        public AnimationClip GetClip(string name) { AnimationClip c = FindClip(name); return c ?? this[name].clip; }
        public int GetClipCount() { return m_Clips.Length; }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(states.Values).GetEnumerator(); }
    }

    [Serializable]
    public partial struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    // Evaluated linearly between keys and clamped outside them.
    [Serializable]
    public partial class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Curve = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Curve.Clone(); }
            set
            {
                m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
            }
        }
        public int length { get { return m_Curve.Length; } }
        public Keyframe this[int index] { get { return m_Curve[index]; } }
        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        /// <summary>
        /// Tangents and the pre and post wrap modes are ignored, unlike Unity, which evaluates
        /// Hermite segments and wraps outside the keys.
        /// </summary>
        public float Evaluate(float time)
        {
            if (m_Curve.Length == 0) return 0f;
            if (time <= m_Curve[0].time) return m_Curve[0].value;
            Keyframe last = m_Curve[m_Curve.Length - 1];
            if (time >= last.time) return last.value;
            for (int i = 1; i < m_Curve.Length; i++)
            {
                Keyframe a = m_Curve[i - 1], b = m_Curve[i];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    return span > 0f ? Mathf.LerpUnclamped(a.value, b.value, (time - a.time) / span) : b.value;
                }
            }
            return last.value;
        }

        public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
        public int AddKey(Keyframe key)
        {
            List<Keyframe> list = new List<Keyframe>(m_Curve);
            list.Add(key);
            keys = list.ToArray();
            return Array.IndexOf(m_Curve, key);
        }
        public int MoveKey(int index, Keyframe key)
        {
            m_Curve[index] = key;
            keys = m_Curve;
            return Array.IndexOf(m_Curve, key);
        }
        public void RemoveKey(int index)
        {
            List<Keyframe> list = new List<Keyframe>(m_Curve);
            list.RemoveAt(index);
            m_Curve = list.ToArray();
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
        /// <summary>
        /// The curve evaluates the same as Linear here because Evaluate ignores tangents, unlike
        /// Unity, where the flat tangents ease in and out.
        /// </summary>
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value), new Keyframe(timeEnd, value));
        }
    }

    public partial class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Loop = true;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_StartDelay;
        [SerializeField] float m_StartLifetime = 5f;
        [SerializeField] float m_StartSpeed = 5f;
        [SerializeField] float m_StartSize = 1f;
        [SerializeField] Color m_StartColor = Color.white;
        [SerializeField] float m_SimulationSpeed = 1f;
        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] bool m_EmissionEnabled = true;
        [SerializeField] float m_RateOverTime = 10f;

        bool playing;
        bool paused;
        float playStart;
        float pausedAt;

        public partial struct MinMaxCurve
        {
            public float constant;
            public float constantMin;
            public float constantMax;
            public MinMaxCurve(float constant) { this.constant = constant; constantMin = constant; constantMax = constant; }
            public MinMaxCurve(float min, float max) { constant = max; constantMin = min; constantMax = max; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
            public float Evaluate(float time) { return constant; }
        }

        public partial struct MinMaxGradient
        {
            public Color color;
            public Color colorMin;
            public Color colorMax;
            public MinMaxGradient(Color color) { this.color = color; colorMin = color; colorMax = color; }
            public MinMaxGradient(Color min, Color max) { color = max; colorMin = min; colorMax = max; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public partial struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
            public bool loop { get { return ps.m_Loop; } set { ps.m_Loop = value; } }
            public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
            /// <summary>
            /// Keeps only constant, which a min and max MinMaxCurve sets to its max, unlike Unity,
            /// which keeps the whole curve.
            /// </summary>
            public MinMaxCurve startDelay { get { return ps.m_StartDelay; } set { ps.m_StartDelay = value.constant; } }
            public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value.constant; } }
            public MinMaxCurve startSpeed { get { return ps.m_StartSpeed; } set { ps.m_StartSpeed = value.constant; } }
            public MinMaxCurve startSize { get { return ps.m_StartSize; } set { ps.m_StartSize = value.constant; } }
            public MinMaxGradient startColor { get { return ps.m_StartColor; } set { ps.m_StartColor = value.color; } }
            public float simulationSpeed { get { return ps.m_SimulationSpeed; } set { ps.m_SimulationSpeed = value; } }
            public int maxParticles { get { return ps.m_MaxParticles; } set { ps.m_MaxParticles = value; } }
        }

        public partial struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return ps.m_RateOverTime; } set { ps.m_RateOverTime = value.constant; } }
            public MinMaxCurve rate { get { return ps.m_RateOverTime; } set { ps.m_RateOverTime = value.constant; } }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public float duration { get { return m_Duration; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }
        public float startDelay { get { return m_StartDelay; } set { m_StartDelay = value; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
        public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }
        public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
        public float playbackSpeed { get { return m_SimulationSpeed; } set { m_SimulationSpeed = value; } }
        public bool enableEmission { get { return m_EmissionEnabled; } set { m_EmissionEnabled = value; } }
        public float emissionRate { get { return m_RateOverTime; } set { m_RateOverTime = value; } }
        public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }

        float Elapsed { get { return ((paused ? pausedAt : Time.time) - playStart) * m_SimulationSpeed; } }

        /// <summary>
        /// The setter is ignored, unlike Unity, which moves playback to the given time.
        /// </summary>
        public float time { get { return playing ? Elapsed % Math.Max(m_Duration, 0.0001f) : 0f; } set { } }

        // Playing from Play until Stop; a non-looping system ends after its duration plus the particles' lifetime.
        public bool isPlaying
        {
            get { return playing && !paused && (m_Loop || Elapsed < m_StartDelay + m_Duration + m_StartLifetime); }
        }
        public bool isEmitting { get { return isPlaying && (m_Loop || Elapsed < m_StartDelay + m_Duration); } }
        public bool isStopped { get { return !playing || (!paused && !isPlaying); } }
        public bool isPaused { get { return playing && paused; } }
        /// <summary>
        /// An estimate from rate and lifetime, not a count of emitted particles.
        /// </summary>
        public int particleCount { get { return isEmitting && m_EmissionEnabled ? Math.Min(m_MaxParticles, Math.Max(1, (int)(m_RateOverTime * m_StartLifetime))) : 0; } }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>();
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.playing && ps.paused)
                {
                    ps.playStart += Time.time - ps.pausedAt;
                    ps.paused = false;
                }
                else if (!ps.isPlaying)
                {
                    ps.playing = true;
                    ps.paused = false;
                    ps.playStart = Time.time;
                }
            }
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        /// <summary>
        /// stopBehavior is ignored and every system stops at once, so IsAlive is false right away,
        /// unlike Unity, where StopEmitting lets live particles finish.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.playing = false;
                ps.paused = false;
            }
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (ps.playing && !ps.paused)
                {
                    ps.paused = true;
                    ps.pausedAt = Time.time;
                }
            }
        }
        /// <summary>
        /// Clear, Simulate and Emit do nothing in this stub, unlike Unity, which removes, advances
        /// or spawns particles.
        /// </summary>
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
        public void Emit(int count) { }
        public bool IsAlive() { return isPlaying; }
        /// <summary>
        /// withChildren is ignored and only this system is checked, unlike Unity, which also checks
        /// child systems.
        /// </summary>
        public bool IsAlive(bool withChildren) { return isPlaying; }
    }

    public partial class ParticleSystemRenderer : Renderer
    {
    }
}
