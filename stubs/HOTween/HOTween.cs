// Stand-in for the HOTween tween library: HOTween, TweenParms and Tweener; tweens named fields and properties by reflection, stepped once a frame by UnityEngine.EngineHost.OnFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
    /// <summary>
    /// Stands in for HOTween without its manager object: To and From build a Tweener from a
    /// TweenParms and add it to a static list, and Hook subscribes Step to EngineHost.OnFrame the
    /// first time. Each frame, Step advances every live tween by the scaled or unscaled delta. It
    /// logs an exception from one tween and keeps going, then drops the killed ones. If Time.time
    /// runs backwards, the list is cleared. A Tweener finds the named field or property by
    /// reflection, walking up the base types. TweenValue turns the value into float components,
    /// which are eased and written back.
    /// </summary>
    public static class HOTween
    {
        public const string VERSION = "1.3.000";
        public static EaseType defEaseType = EaseType.EaseOutQuad;
        public static float defEaseOvershootOrAmplitude = 1.70158f;
        public static float defEasePeriod = 0f;
        public static UpdateType defUpdateType = UpdateType.Update;
        public static float defTimeScale = 1f;
        public static LoopType defLoopType = LoopType.Restart;
        public static WarningLevel warningLevel = WarningLevel.Important;
        public static bool isEditor { get { return false; } }

        static readonly List<Tweener> s_Tweens = new List<Tweener>();
        static float s_LastTime;

        /// <summary>
        /// The Init overloads do nothing here. In HOTween, Init creates the manager GameObject that
        /// runs the tweens, and it can rename that object to show the tween count. This stub
        /// instead hooks its step onto EngineHost.OnFrame on the first To or From, so leaving out
        /// Init changes nothing.
        /// </summary>
        public static void Init() { }
        public static void Init(bool p_permanentInstance) { }
        public static void Init(bool p_permanentInstance, bool p_renameInstanceToCountTweens, bool p_allowOverwriteManager) { }
        /// <summary>
        /// No overwrite manager exists here, so these two calls have no effect. HOTween's manager
        /// kills the conflicting part of an older tween when a new one animates the same property
        /// of the same target. Here both tweens keep running, and each frame the value set by the
        /// tween added later is the one that stays.
        /// </summary>
        public static void EnableOverwriteManager(bool logWarnings = true) { }
        public static void DisableOverwriteManager() { }

        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
        }

        public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal, bool p_isRelative)
        {
            return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal, p_isRelative));
        }

        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            if (p_target == null)
                return null;
            Hook();
            Tweener t = new Tweener(p_target, p_duration, p_parms ?? new TweenParms());
            s_Tweens.Add(t);
            return t;
        }

        public static Tweener From(object p_target, float p_duration, string p_propName, object p_fromVal)
        {
            return From(p_target, p_duration, new TweenParms().Prop(p_propName, p_fromVal));
        }

        public static Tweener From(object p_target, float p_duration, TweenParms p_parms)
        {
            if (p_target == null)
                return null;
            Hook();
            Tweener t = new Tweener(p_target, p_duration, p_parms ?? new TweenParms(), true);
            s_Tweens.Add(t);
            return t;
        }

        /// <summary>Subscribes the frame step (again after an EngineHost.Reset, which may drop handlers) and forgets tweens from before a Reset.</summary>
        static void Hook()
        {
            CheckReset();
            EngineHost.OnFrame -= Step;
            EngineHost.OnFrame += Step;
        }

        static void CheckReset()
        {
            if (Time.time < s_LastTime)
                s_Tweens.Clear();
            s_LastTime = Time.time;
        }

        static void Step()
        {
            CheckReset();
            foreach (Tweener t in s_Tweens.ToArray())
            {
                if (t.destroyed)
                    continue;
                float dt = t.updateType == UpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                try
                {
                    t.Step(dt);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            s_Tweens.RemoveAll(t => t.destroyed);
        }

        internal static void Remove(Tweener t) { s_Tweens.Remove(t); }

        static List<Tweener> Of(object target)
        {
            List<Tweener> list = new List<Tweener>();
            foreach (Tweener t in s_Tweens)
            {
                if (t.destroyed) continue;
                if (target == null || ReferenceEquals(t, target) || ReferenceEquals(t.target, target) || Equals(t.target, target))
                    list.Add(t);
            }
            return list;
        }

        /// <summary>Kills the tweens of a target (or the given Tweener) without completing them; returns how many.</summary>
        public static int Kill(object p_target)
        {
            if (p_target == null) return 0;
            List<Tweener> list = Of(p_target);
            foreach (Tweener t in list) t.Kill();
            return list.Count;
        }

        public static int Kill(Tweener p_tweener)
        {
            if (p_tweener == null || p_tweener.destroyed) return 0;
            p_tweener.Kill();
            return 1;
        }

        public static int Kill(string p_id)
        {
            List<Tweener> list = s_Tweens.FindAll(t => !t.destroyed && t.id == p_id);
            foreach (Tweener t in list) t.Kill();
            return list.Count;
        }

        public static int Kill()
        {
            List<Tweener> list = Of(null);
            foreach (Tweener t in list) t.Kill();
            return list.Count;
        }

        public static int Complete(object p_target) { List<Tweener> list = Of(p_target); foreach (Tweener t in list) t.Complete(); return list.Count; }
        public static int Complete() { List<Tweener> list = Of(null); foreach (Tweener t in list) t.Complete(); return list.Count; }
        public static int Pause(object p_target) { List<Tweener> list = Of(p_target); foreach (Tweener t in list) t.Pause(); return list.Count; }
        public static int Pause() { List<Tweener> list = Of(null); foreach (Tweener t in list) t.Pause(); return list.Count; }
        public static int Play(object p_target) { List<Tweener> list = Of(p_target); foreach (Tweener t in list) t.Play(); return list.Count; }
        public static int Play() { List<Tweener> list = Of(null); foreach (Tweener t in list) t.Play(); return list.Count; }
        public static int Restart(object p_target) { List<Tweener> list = Of(p_target); foreach (Tweener t in list) t.Restart(); return list.Count; }
        public static int Rewind(object p_target) { List<Tweener> list = Of(p_target); foreach (Tweener t in list) t.Rewind(); return list.Count; }
        public static int Reverse(object p_target, bool p_forcePlay = false) { List<Tweener> list = Of(p_target); foreach (Tweener t in list) t.Reverse(p_forcePlay); return list.Count; }

        public static bool IsTweening(object p_target)
        {
            foreach (Tweener t in Of(p_target))
                if (!t.isPaused && !t.isComplete) return true;
            return false;
        }

        /// <summary>
        /// p_includeNestedTweens is ignored. The list holds only live Tweeners whose target matches
        /// by reference or Equals, or the given Tweener itself. HOTween also includes tweens nested
        /// inside Sequences, but this stub has no Sequence type.
        /// </summary>
        public static List<Tweener> GetTweenersByTarget(object p_target, bool p_includeNestedTweens) { return Of(p_target); }
        public static List<IHOTweenComponent> GetAllTweens() { return Of(null).ConvertAll(t => (IHOTweenComponent)t); }
        public static int GetTweenersCount() { return Of(null).Count; }
    }

    public class TweenParms
    {
        internal class PropData
        {
            public string name;
            public object endValue;
            public bool isRelative;
            public EaseType? ease;
        }

        internal readonly List<PropData> props = new List<PropData>();
        internal EaseType easeType = HOTween.defEaseType;
        internal float amplitude = HOTween.defEaseOvershootOrAmplitude;
        internal float period = HOTween.defEasePeriod;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = HOTween.defLoopType;
        internal UpdateType updateType = HOTween.defUpdateType;
        internal float timeScale = HOTween.defTimeScale;
        internal bool autoKill = true;
        internal bool speedBased;
        internal bool paused;
        internal string id = "";
        internal object[] completeParms, updateParms, startParms;
        internal TweenDelegate.TweenCallback onComplete, onUpdate, onStart, onStepComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteW, onUpdateW, onStartW, onStepCompleteW;

        public TweenParms Prop(string p_propName, object p_endVal) { return Prop(p_propName, p_endVal, false); }

        public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative)
        {
            PropData d = new PropData { name = p_propName, endValue = p_endVal, isRelative = p_isRelative };
            ABSTweenPlugin plug = p_endVal as ABSTweenPlugin;
            if (plug != null)
            {
                d.endValue = plug.endValue;
                d.isRelative = plug.isRelative;
                d.ease = plug.easeType;
            }
            props.Add(d);
            return this;
        }

        public TweenParms Ease(EaseType p_easeType) { easeType = p_easeType; return this; }
        public TweenParms Ease(EaseType p_easeType, float p_overshootOrAmplitude) { easeType = p_easeType; amplitude = p_overshootOrAmplitude; return this; }
        public TweenParms Ease(EaseType p_easeType, float p_amplitude, float p_period) { easeType = p_easeType; amplitude = p_amplitude; period = p_period; return this; }
        public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
        public TweenParms Loops(int p_loops) { loops = p_loops; return this; }
        public TweenParms Loops(int p_loops, LoopType p_loopType) { loops = p_loops; loopType = p_loopType; return this; }
        public TweenParms UpdateType(UpdateType p_updateType) { updateType = p_updateType; return this; }
        public TweenParms TimeScale(float p_timeScale) { timeScale = p_timeScale; return this; }
        public TweenParms AutoKill(bool p_active) { autoKill = p_active; return this; }
        public TweenParms SpeedBased() { speedBased = true; return this; }
        public TweenParms SpeedBased(bool p_speedBased) { speedBased = p_speedBased; return this; }
        public TweenParms Id(string p_id) { id = p_id; return this; }
        public TweenParms Pause() { paused = true; return this; }
        public TweenParms Pause(bool p_pause) { paused = p_pause; return this; }

        // The callbacks with parameters take at least one parameter here, so that a parameterless
        // anonymous method (delegate { ... }) binds to the plain callback without ambiguity.
        static object[] Parms(object first, object[] rest)
        {
            object[] all = new object[1 + (rest == null ? 0 : rest.Length)];
            all[0] = first;
            if (rest != null) rest.CopyTo(all, 1);
            return all;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = p_function; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, object p_funcParm, params object[] p_funcParms) { onCompleteW = p_function; completeParms = Parms(p_funcParm, p_funcParms); return this; }
        public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function) { onUpdate = p_function; return this; }
        public TweenParms OnUpdate(TweenDelegate.TweenCallbackWParms p_function, object p_funcParm, params object[] p_funcParms) { onUpdateW = p_function; updateParms = Parms(p_funcParm, p_funcParms); return this; }
        public TweenParms OnStart(TweenDelegate.TweenCallback p_function) { onStart = p_function; return this; }
        public TweenParms OnStart(TweenDelegate.TweenCallbackWParms p_function, object p_funcParm, params object[] p_funcParms) { onStartW = p_function; startParms = Parms(p_funcParm, p_funcParms); return this; }
        public TweenParms OnStepComplete(TweenDelegate.TweenCallback p_function) { onStepComplete = p_function; return this; }
        /// <summary>
        /// Unlike HOTween, which passes p_funcParm and p_funcParms to the callback through
        /// TweenEvent.parms, this overload drops both. Tweener.Step then calls onStepCompleteW with
        /// a null parameter array.
        /// </summary>
        public TweenParms OnStepComplete(TweenDelegate.TweenCallbackWParms p_function, object p_funcParm, params object[] p_funcParms) { onStepCompleteW = p_function; return this; }
    }

    public interface IHOTweenComponent
    {
        string id { get; set; }
        bool autoKillOnComplete { get; set; }
        float timeScale { get; set; }
        int loops { get; set; }
        LoopType loopType { get; set; }
        float duration { get; }
        float fullDuration { get; }
        float elapsed { get; }
        float fullElapsed { get; }
        bool isPaused { get; }
        bool isComplete { get; }
        bool isReversed { get; }
        void Kill();
        void Play();
        void Pause();
        void Restart();
        void Rewind();
        void Complete();
        void Reverse(bool p_forcePlay = false);
        IEnumerator WaitForCompletion();
    }

    public abstract class ABSTweenComponent : IHOTweenComponent
    {
        public string id { get; set; }
        public int intId { get; set; }
        public bool autoKillOnComplete { get; set; }
        public bool enabled { get; set; }
        public float timeScale { get; set; }
        public int loops { get; set; }
        public LoopType loopType { get; set; }
        /// <summary>
        /// Setting position does nothing here, unlike HOTween, where it moves the tween to that
        /// time. Reading it returns fullElapsed, which includes every completed loop, so a two-loop
        /// tween of one second reads 1.5 halfway through its second loop.
        /// </summary>
        public float position { get { return fullElapsed; } set { } }
        public abstract float duration { get; }
        public abstract float fullDuration { get; }
        public abstract float elapsed { get; }
        public abstract float fullElapsed { get; }
        public UpdateType updateType { get; protected set; }
        public int completedLoops { get; protected set; }
        public bool destroyed { get; protected set; }
        public bool isEmpty { get { return destroyed; } }
        public bool isReversed { get; protected set; }
        public bool isLoopingBack { get; protected set; }
        public bool isPaused { get; protected set; }
        public bool hasStarted { get; protected set; }
        public bool isComplete { get; protected set; }
        public bool isSequenced { get { return false; } }

        public abstract void Kill();
        public void Play() { isPaused = false; }
        public void PlayForward() { isReversed = false; isPaused = false; }
        public void PlayBackwards() { isReversed = true; isPaused = false; }
        public void Pause() { isPaused = true; }
        public abstract void Restart();
        public abstract void Rewind();
        public abstract void Complete();
        public void Reverse(bool p_forcePlay = false) { isReversed = !isReversed; if (p_forcePlay) isPaused = false; }

        /// <summary>Yields (one frame at a time) until the tween completes or is killed; use it with yield return in a coroutine.</summary>
        public IEnumerator WaitForCompletion()
        {
            while (!isComplete && !destroyed)
                yield return null;
        }

        public IEnumerator WaitForRewind()
        {
            while (fullElapsed > 0f && !destroyed)
                yield return null;
        }
    }

    /// <summary>One tween: the named fields/properties of target go from their value at start (after the delay) to the end values with the ease.</summary>
    public class Tweener : ABSTweenComponent
    {
        class PropTween
        {
            public string name;
            public FieldInfo field;
            public PropertyInfo property;
            public Type type;
            public object endValue;
            public bool isRelative;
            public EaseType ease;
            public float[] from, to;
        }

        readonly List<PropTween> m_Props = new List<PropTween>();
        readonly TweenParms m_Parms;
        readonly bool m_IsFrom;
        readonly float m_Duration;
        float m_Delay, m_DelayLeft, m_Elapsed;

        public object target { get; private set; }
        public float delay { get { return m_Delay; } }
        public float delayCount { get { return m_Delay - m_DelayLeft; } }
        public EaseType easeType { get { return m_Parms.easeType; } set { m_Parms.easeType = value; } }
        public bool isFrom { get { return m_IsFrom; } }

        public override float duration { get { return m_Duration; } }
        public override float fullDuration { get { return loops < 0 ? float.PositiveInfinity : m_Duration * loops; } }
        public override float elapsed { get { return m_Duration <= 0f ? 0f : m_Elapsed - completedLoops * m_Duration; } }
        public override float fullElapsed { get { return m_Elapsed; } }

        internal Tweener(object target, float duration, TweenParms parms, bool isFrom = false)
        {
            this.target = target;
            m_Parms = parms;
            m_IsFrom = isFrom;
            m_Duration = duration;
            m_Delay = m_DelayLeft = parms.delay;
            id = parms.id;
            autoKillOnComplete = parms.autoKill;
            timeScale = parms.timeScale;
            loops = parms.loops == 0 ? 1 : parms.loops;
            loopType = parms.loopType;
            updateType = parms.updateType;
            isPaused = parms.paused;
            enabled = true;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (TweenParms.PropData d in parms.props)
            {
                PropTween p = new PropTween { name = d.name, endValue = d.endValue, isRelative = d.isRelative, ease = d.ease ?? parms.easeType };
                for (Type t = target.GetType(); t != null && p.type == null; t = t.BaseType)
                {
                    p.property = t.GetProperty(d.name, flags | BindingFlags.DeclaredOnly);
                    if (p.property != null && p.property.CanWrite && p.property.CanRead)
                    {
                        p.type = p.property.PropertyType;
                        break;
                    }
                    p.property = null;
                    p.field = t.GetField(d.name, flags | BindingFlags.DeclaredOnly);
                    if (p.field != null)
                        p.type = p.field.FieldType;
                }
                if (p.type == null || !TweenValue.CanTween(p.type))
                {
                    Debug.LogWarning("HOTween: " + target.GetType().Name + " has no tweenable property or field \"" + d.name + "\"");
                    continue;
                }
                m_Props.Add(p);
            }
            // A From tween jumps to the given values at once and goes back to the current ones.
            if (m_IsFrom)
                Startup();
        }

        object Get(PropTween p) { return p.field != null ? p.field.GetValue(target) : p.property.GetValue(target, null); }

        void Set(PropTween p, object v)
        {
            if (p.field != null) p.field.SetValue(target, v);
            else p.property.SetValue(target, v, null);
        }

        void Startup()
        {
            hasStarted = true;
            foreach (PropTween p in m_Props)
            {
                float[] current = TweenValue.ToArray(Get(p), p.type);
                float[] given = TweenValue.Fit(TweenValue.ToArray(p.endValue, p.type), current.Length);
                if (p.isRelative)
                    for (int i = 0; i < given.Length; i++) given[i] += current[i];
                if (m_IsFrom)
                {
                    p.from = given;
                    p.to = current;
                    Set(p, TweenValue.FromArray(given, p.type));
                }
                else
                {
                    p.from = current;
                    p.to = given;
                }
            }
        }

        bool TargetGone()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        /// <summary>Sets the values at normalized time t (0..1) of loop loopIndex.</summary>
        void Apply(float t, int loopIndex)
        {
            bool back = (loopType == LoopType.Yoyo || loopType == LoopType.YoyoInverse) && loopIndex % 2 == 1;
            isLoopingBack = back;
            t = Math.Max(0f, Math.Min(1f, t));
            foreach (PropTween p in m_Props)
            {
                float k = Holoville.HOTween.Ease.Evaluate(p.ease, back ? 1f - t : t, m_Parms.amplitude, m_Parms.period);
                if (t >= 1f && !back) k = 1f;
                if (back && t >= 1f) k = 0f;
                float[] v = new float[p.from.Length];
                float inc = loopType == LoopType.Incremental ? loopIndex : 0f;
                for (int i = 0; i < v.Length; i++)
                {
                    float change = p.to[i] - p.from[i];
                    v[i] = p.from[i] + change * (inc + k);
                }
                Set(p, TweenValue.FromArray(v, p.type));
            }
        }

        void Callback(TweenDelegate.TweenCallback plain, TweenDelegate.TweenCallbackWParms withParms, object[] parms)
        {
            if (plain != null) plain();
            if (withParms != null) withParms(new TweenEvent(this, parms));
        }

        /// <summary>Advances the tween by dt seconds (called once a frame).</summary>
        internal void Step(float dt)
        {
            if (destroyed || isPaused || isComplete)
                return;
            if (TargetGone())
            {
                Kill();
                return;
            }
            dt *= timeScale;
            if (m_DelayLeft > 0f)
            {
                m_DelayLeft -= dt;
                if (m_DelayLeft > 0f)
                    return;
                dt = -m_DelayLeft;
                m_DelayLeft = 0f;
            }
            if (!hasStarted)
            {
                Startup();
                Callback(m_Parms.onStart, m_Parms.onStartW, m_Parms.startParms);
            }
            if (m_Parms.speedBased && m_Duration > 0f && !m_SpeedFixed)
                FixSpeedDuration();

            m_Elapsed += isReversed ? -dt : dt;
            if (m_Elapsed <= 0f && isReversed)
            {
                m_Elapsed = 0f;
                Apply(0f, 0);
                isPaused = true;
                Callback(m_Parms.onUpdate, m_Parms.onUpdateW, m_Parms.updateParms);
                return;
            }
            float d = EffectiveDuration;
            bool done = false;
            int loopIndex;
            float loopTime;
            if (d <= 0f)
            {
                done = true;
                loopIndex = Math.Max(0, loops - 1);
                loopTime = 0f;
            }
            else
            {
                loopIndex = (int)Math.Floor(m_Elapsed / d);
                loopTime = m_Elapsed - loopIndex * d;
                if (loops > 0 && loopIndex >= loops)
                {
                    done = true;
                    loopIndex = loops - 1;
                    loopTime = d;
                }
            }
            if (loopIndex > completedLoops && !done)
            {
                completedLoops = loopIndex;
                Callback(m_Parms.onStepComplete, m_Parms.onStepCompleteW, null);
            }
            Apply(done || d <= 0f ? 1f : loopTime / d, loopIndex);
            Callback(m_Parms.onUpdate, m_Parms.onUpdateW, m_Parms.updateParms);
            if (done)
                Finish();
        }

        // With SpeedBased the duration given is units per second; it is turned into seconds from the distance at start.
        bool m_SpeedFixed;
        float m_SpeedDuration;
        float EffectiveDuration { get { return m_SpeedFixed ? m_SpeedDuration : m_Duration; } }

        void FixSpeedDuration()
        {
            m_SpeedFixed = true;
            float dist = 0f;
            foreach (PropTween p in m_Props)
            {
                float sum = 0f;
                for (int i = 0; i < p.from.Length; i++) sum += (p.to[i] - p.from[i]) * (p.to[i] - p.from[i]);
                dist = Math.Max(dist, (float)Math.Sqrt(sum));
            }
            m_SpeedDuration = dist / m_Duration;
        }

        void Finish()
        {
            isComplete = true;
            completedLoops = loops < 0 ? completedLoops : loops;
            if (autoKillOnComplete)
                Kill();
            Callback(m_Parms.onComplete, m_Parms.onCompleteW, m_Parms.completeParms);
        }

        public override void Kill()
        {
            if (destroyed)
                return;
            destroyed = true;
            HOTween.Remove(this);
        }

        public override void Complete()
        {
            if (destroyed || isComplete || loops < 0)
                return;
            if (!hasStarted)
                Startup();
            m_DelayLeft = 0f;
            int last = loops - 1;
            Apply(1f, last);
            m_Elapsed = EffectiveDuration * loops;
            Callback(m_Parms.onUpdate, m_Parms.onUpdateW, m_Parms.updateParms);
            Finish();
        }

        public override void Restart()
        {
            if (destroyed)
                return;
            if (hasStarted)
                Apply(0f, 0);
            m_Elapsed = 0f;
            m_DelayLeft = m_Delay;
            completedLoops = 0;
            isComplete = false;
            isReversed = false;
            isPaused = false;
        }

        public override void Rewind()
        {
            if (destroyed)
                return;
            if (hasStarted)
                Apply(0f, 0);
            m_Elapsed = 0f;
            completedLoops = 0;
            isComplete = false;
            isPaused = true;
        }

        public bool IsTweening(object p_target) { return !destroyed && ReferenceEquals(target, p_target) && !isPaused && !isComplete; }
        public bool IsTweening(string p_propName) { return !destroyed && m_Props.Exists(p => p.name == p_propName); }
    }

    /// <summary>Tweenable values as float components: float, double, int (rounded), long, Vector2/3/4, Quaternion (as Euler angles), Color, Color32, Rect.</summary>
    internal static class TweenValue
    {
        public static bool CanTween(Type t)
        {
            return t == typeof(float) || t == typeof(double) || t == typeof(int) || t == typeof(long) || t == typeof(Vector2) || t == typeof(Vector3)
                || t == typeof(Vector4) || t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Color32) || t == typeof(Rect);
        }

        /// <summary>Components of a value (a Vector3 given for a Quaternion property is its Euler angles).</summary>
        public static float[] ToArray(object v, Type propType)
        {
            if (v is Vector2) { Vector2 a = (Vector2)v; return new[] { a.x, a.y }; }
            if (v is Vector3)
            {
                Vector3 a = (Vector3)v;
                return new[] { a.x, a.y, a.z };
            }
            if (v is Vector4) { Vector4 a = (Vector4)v; return new[] { a.x, a.y, a.z, a.w }; }
            if (v is Quaternion) { Vector3 e = ((Quaternion)v).eulerAngles; return new[] { e.x, e.y, e.z }; }
            if (v is Color) { Color c = (Color)v; return new[] { c.r, c.g, c.b, c.a }; }
            if (v is Color32) { Color32 c = (Color32)v; return new[] { c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f }; }
            if (v is Rect) { Rect r = (Rect)v; return new[] { r.x, r.y, r.width, r.height }; }
            if (v is IConvertible) return new[] { Convert.ToSingle(v) };
            throw new ArgumentException("HOTween: cannot tween a value of type " + (v == null ? "null" : v.GetType().Name));
        }

        /// <summary>Pads (with 0) or cuts a component list to n, as Unity's implicit Vector2/Vector3 conversions do; a single number fills every component.</summary>
        public static float[] Fit(float[] a, int n)
        {
            if (a.Length == n) return a;
            float[] r = new float[n];
            for (int i = 0; i < n; i++) r[i] = i < a.Length ? a[i] : (a.Length == 1 ? a[0] : 0f);
            return r;
        }

        public static object FromArray(float[] a, Type t)
        {
            if (t == typeof(float)) return a[0];
            if (t == typeof(double)) return (double)a[0];
            if (t == typeof(int)) return (int)Math.Round(a[0]);
            if (t == typeof(long)) return (long)Math.Round(a[0]);
            if (t == typeof(Vector2)) return new Vector2(a[0], a[1]);
            if (t == typeof(Vector3)) return new Vector3(a[0], a[1], a[2]);
            if (t == typeof(Vector4)) return new Vector4(a[0], a[1], a[2], a[3]);
            if (t == typeof(Quaternion)) return Quaternion.Euler(a[0], a[1], a[2]);
            if (t == typeof(Color)) return new Color(a[0], a[1], a[2], a[3]);
            if (t == typeof(Color32)) return (Color32)new Color(a[0], a[1], a[2], a[3]);
            if (t == typeof(Rect)) return new Rect(a[0], a[1], a[2], a[3]);
            throw new ArgumentException("HOTween: cannot tween a value of type " + t.Name);
        }
    }
}
