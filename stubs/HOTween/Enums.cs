// Stand-in for the HOTween tween library: ease, loop and update types and the ease curves.
using System;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInSine, EaseOutSine, EaseInOutSine,
        EaseInQuad, EaseOutQuad, EaseInOutQuad,
        EaseInCubic, EaseOutCubic, EaseInOutCubic,
        EaseInQuart, EaseOutQuart, EaseInOutQuart,
        EaseInQuint, EaseOutQuint, EaseInOutQuint,
        EaseInExpo, EaseOutExpo, EaseInOutExpo,
        EaseInCirc, EaseOutCirc, EaseInOutCirc,
        EaseInElastic, EaseOutElastic, EaseInOutElastic,
        EaseInBack, EaseOutBack, EaseInOutBack,
        EaseInBounce, EaseOutBounce, EaseInOutBounce,
        AnimationCurve,
        EaseInStrong, EaseOutStrong, EaseInOutStrong
    }

    public enum LoopType { Restart, Yoyo, Incremental, YoyoInverse }

    public enum UpdateType { Update, LateUpdate, FixedUpdate, TimeScaleIndependentUpdate }

    public enum WarningLevel { None, Important, Verbose }

    public enum CallbackType { OnStart, OnUpdate, OnStepComplete, OnComplete, OnPause, OnPlay, OnRewinded, OnPluginOverwritten }

    /// <summary>The ease curves (Penner's equations) on a normalized time t in 0..1.</summary>
    internal static class Ease
    {
        const double S = 1.70158;

        public static float Evaluate(EaseType ease, float t, float amplitude, float period)
        {
            return (float)Eval(ease, t, amplitude, period);
        }

        static double Eval(EaseType ease, double t, double amplitude, double period)
        {
            switch (ease)
            {
                // AnimationCurve eases linearly here, unlike HOTween, where this ease type follows
                // the AnimationCurve given to the tween.
                case EaseType.Linear: case EaseType.AnimationCurve: return t;
                case EaseType.EaseInSine: return 1 - Math.Cos(t * Math.PI / 2);
                case EaseType.EaseOutSine: return Math.Sin(t * Math.PI / 2);
                case EaseType.EaseInOutSine: return -0.5 * (Math.Cos(Math.PI * t) - 1);
                case EaseType.EaseInQuad: return t * t;
                case EaseType.EaseOutQuad: return -t * (t - 2);
                case EaseType.EaseInOutQuad: return t < 0.5 ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case EaseType.EaseInCubic: return t * t * t;
                case EaseType.EaseOutCubic: { double u = t - 1; return u * u * u + 1; }
                case EaseType.EaseInOutCubic: return t < 0.5 ? 4 * t * t * t : 1 + 4 * Math.Pow(t - 1, 3);
                case EaseType.EaseInQuart: case EaseType.EaseInStrong: return Math.Pow(t, 4);
                case EaseType.EaseOutQuart: case EaseType.EaseOutStrong: return 1 - Math.Pow(t - 1, 4);
                case EaseType.EaseInOutQuart: case EaseType.EaseInOutStrong: return t < 0.5 ? 8 * Math.Pow(t, 4) : 1 - 8 * Math.Pow(t - 1, 4);
                case EaseType.EaseInQuint: return Math.Pow(t, 5);
                case EaseType.EaseOutQuint: return 1 + Math.Pow(t - 1, 5);
                case EaseType.EaseInOutQuint: return t < 0.5 ? 16 * Math.Pow(t, 5) : 1 + 16 * Math.Pow(t - 1, 5);
                case EaseType.EaseInExpo: return t <= 0 ? 0 : Math.Pow(2, 10 * (t - 1));
                case EaseType.EaseOutExpo: return t >= 1 ? 1 : 1 - Math.Pow(2, -10 * t);
                case EaseType.EaseInOutExpo:
                    if (t <= 0) return 0;
                    if (t >= 1) return 1;
                    return t < 0.5 ? 0.5 * Math.Pow(2, 20 * t - 10) : 1 - 0.5 * Math.Pow(2, -20 * t + 10);
                case EaseType.EaseInCirc: return 1 - Math.Sqrt(1 - t * t);
                case EaseType.EaseOutCirc: return Math.Sqrt(1 - (t - 1) * (t - 1));
                case EaseType.EaseInOutCirc: return t < 0.5 ? 0.5 * (1 - Math.Sqrt(1 - 4 * t * t)) : 0.5 * (Math.Sqrt(1 - Math.Pow(2 * t - 2, 2)) + 1);
                case EaseType.EaseInElastic: return 1 - Elastic(1 - t, amplitude, period);
                case EaseType.EaseOutElastic: return Elastic(t, amplitude, period);
                case EaseType.EaseInOutElastic: return t < 0.5 ? 0.5 * (1 - Elastic(1 - 2 * t, amplitude, period)) : 0.5 * (1 + Elastic(2 * t - 1, amplitude, period));
                case EaseType.EaseInBack: return t * t * ((S + 1) * t - S);
                case EaseType.EaseOutBack: { double u = t - 1; return u * u * ((S + 1) * u + S) + 1; }
                case EaseType.EaseInOutBack:
                    {
                        double s = S * 1.525;
                        double u = t * 2;
                        if (u < 1) return 0.5 * (u * u * ((s + 1) * u - s));
                        u -= 2;
                        return 0.5 * (u * u * ((s + 1) * u + s) + 2);
                    }
                case EaseType.EaseInBounce: return 1 - Bounce(1 - t);
                case EaseType.EaseOutBounce: return Bounce(t);
                case EaseType.EaseInOutBounce: return t < 0.5 ? 0.5 * (1 - Bounce(1 - 2 * t)) : 0.5 * Bounce(2 * t - 1) + 0.5;
                default: return t;
            }
        }

        static double Elastic(double t, double amplitude, double period)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            double p = period > 0 ? period : 0.3;
            double a = amplitude >= 1 ? amplitude : 1;
            double s = a == 1 ? p / 4 : p / (2 * Math.PI) * Math.Asin(1 / a);
            return a * Math.Pow(2, -10 * t) * Math.Sin((t - s) * (2 * Math.PI) / p) + 1;
        }

        static double Bounce(double t)
        {
            if (t < 1 / 2.75) return 7.5625 * t * t;
            if (t < 2 / 2.75) { t -= 1.5 / 2.75; return 7.5625 * t * t + 0.75; }
            if (t < 2.5 / 2.75) { t -= 2.25 / 2.75; return 7.5625 * t * t + 0.9375; }
            t -= 2.625 / 2.75;
            return 7.5625 * t * t + 0.984375;
        }
    }
}
