// Stand-in for the HOTween tween library: the callback delegates (Holoville.HOTween.Core), the callback event data and the value plugins (Holoville.HOTween.Plugins).
namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
        public delegate float EaseFunc(float elapsed, float startValue, float changeValue, float duration, float overshootOrAmplitude, float period);
    }
}

namespace Holoville.HOTween
{
    /// <summary>What a TweenCallbackWParms callback receives: the tween and the parameters given with the callback.</summary>
    public class TweenEvent
    {
        public TweenEvent(IHOTweenComponent tween, object[] parms) { this.tween = tween; this.parms = parms; }
        public IHOTweenComponent tween { get; private set; }
        public object[] parms { get; private set; }
    }
}

namespace Holoville.HOTween.Plugins
{
    /// <summary>An end value with its own relative flag (and optional ease), given to TweenParms.Prop in place of a plain value.</summary>
    public abstract class ABSTweenPlugin
    {
        /// <summary>
        /// HOTween's plugins do the tweening themselves, working out and setting the property's
        /// value on each update. In this stub a plugin only holds its end value, its relative flag
        /// and an optional ease, and it interpolates nothing.
        /// </summary>
        protected ABSTweenPlugin(object endValue, bool isRelative) { this.endValue = endValue; this.isRelative = isRelative; }
        protected ABSTweenPlugin(object endValue, EaseType easeType, bool isRelative) : this(endValue, isRelative) { this.easeType = easeType; }
        public object endValue { get; private set; }
        public bool isRelative { get; private set; }
        public EaseType? easeType { get; private set; }
    }

    public class PlugFloat : ABSTweenPlugin
    {
        public PlugFloat(float endValue, bool isRelative = false) : base(endValue, isRelative) { }
        public PlugFloat(float endValue, EaseType easeType, bool isRelative = false) : base(endValue, easeType, isRelative) { }
    }

    public class PlugInt : ABSTweenPlugin
    {
        public PlugInt(float endValue, bool isRelative = false) : base(endValue, isRelative) { }
        public PlugInt(float endValue, EaseType easeType, bool isRelative = false) : base(endValue, easeType, isRelative) { }
    }

    public class PlugVector2 : ABSTweenPlugin
    {
        public PlugVector2(UnityEngine.Vector2 endValue, bool isRelative = false) : base(endValue, isRelative) { }
        public PlugVector2(UnityEngine.Vector2 endValue, EaseType easeType, bool isRelative = false) : base(endValue, easeType, isRelative) { }
    }

    public class PlugVector3 : ABSTweenPlugin
    {
        public PlugVector3(UnityEngine.Vector3 endValue, bool isRelative = false) : base(endValue, isRelative) { }
        public PlugVector3(UnityEngine.Vector3 endValue, EaseType easeType, bool isRelative = false) : base(endValue, easeType, isRelative) { }
    }

    public class PlugVector4 : ABSTweenPlugin
    {
        public PlugVector4(UnityEngine.Vector4 endValue, bool isRelative = false) : base(endValue, isRelative) { }
        public PlugVector4(UnityEngine.Vector4 endValue, EaseType easeType, bool isRelative = false) : base(endValue, easeType, isRelative) { }
    }

    public class PlugQuaternion : ABSTweenPlugin
    {
        public PlugQuaternion(UnityEngine.Quaternion endValue, bool isRelative = false) : base(endValue, isRelative) { }
        public PlugQuaternion(UnityEngine.Vector3 endEulerValue, bool isRelative = false) : base(UnityEngine.Quaternion.Euler(endEulerValue), isRelative) { }
    }

    public class PlugColor : ABSTweenPlugin
    {
        public PlugColor(UnityEngine.Color endValue, bool isRelative = false) : base(endValue, isRelative) { }
        public PlugColor(UnityEngine.Color endValue, EaseType easeType, bool isRelative = false) : base(endValue, easeType, isRelative) { }
    }

    public class PlugRect : ABSTweenPlugin
    {
        public PlugRect(UnityEngine.Rect endValue, bool isRelative = false) : base(endValue, isRelative) { }
    }
}
