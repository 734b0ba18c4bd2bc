// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with serialized persistent calls and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }

    public enum UnityEventCallState { Off, EditorAndRuntime, RuntimeOnly }

    /// <summary>A call wired in the prefab: method <c>methodName</c> on <c>target</c>, with the event's value or a fixed argument.</summary>
    [Serializable]
    public partial class PersistentCall
    {
        public Object target;
        public string methodName;
        public PersistentListenerMode mode;
        public string stringArgument = "";
        public int intArgument;
        public float floatArgument;
        public bool boolArgument;
        public Object objectArgument;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;

        internal void Invoke(object[] eventArgs)
        {
            if (target == null || string.IsNullOrEmpty(methodName) || callState == UnityEventCallState.Off)
                return;
            object[] args;
            switch (mode)
            {
                case PersistentListenerMode.Void: args = new object[0]; break;
                case PersistentListenerMode.Int: args = new object[] { intArgument }; break;
                case PersistentListenerMode.Float: args = new object[] { floatArgument }; break;
                case PersistentListenerMode.String: args = new object[] { stringArgument }; break;
                case PersistentListenerMode.Bool: args = new object[] { boolArgument }; break;
                case PersistentListenerMode.Object: args = new object[] { objectArgument }; break;
                default: args = eventArgs; break;
            }
            MethodInfo method = FindMethod(target.GetType(), methodName, args);
            if (method == null)
            {
                Debug.LogError("Persistent call: no method " + methodName + " with " + args.Length + " argument(s) on " + target.GetType().Name);
                return;
            }
            ParameterInfo[] ps = method.GetParameters();
            for (int i = 0; i < ps.Length; i++)
            {
                if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]) && args[i] is IConvertible)
                    args[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            MethodInfo first = null;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.GetParameters().Length != args.Length)
                        continue;
                    // An overload whose parameters take the arguments as they are wins (StartCoroutine(string) over (IEnumerator)).
                    if (Array.TrueForAll(m.GetParameters(), p => args[p.Position] == null || p.ParameterType.IsInstanceOfType(args[p.Position])))
                        return m;
                    if (first == null)
                        first = m;
                }
            }
            return first;
        }
    }

    /// <summary>Base of every UnityEvent: persistent calls (copied by Instantiate) run before runtime listeners (not copied).</summary>
    [Serializable]
    public abstract partial class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_Calls;

        private List<Delegate> Calls
        {
            get { if (m_Calls == null) m_Calls = new List<Delegate>(); return m_Calls; }
        }

        public List<PersistentCall> persistentCalls
        {
            get { if (m_PersistentCalls == null) m_PersistentCalls = new List<PersistentCall>(); return m_PersistentCalls; }
        }

        public int GetPersistentEventCount() { return persistentCalls.Count; }
        public string GetPersistentMethodName(int index) { return persistentCalls[index].methodName; }
        public Object GetPersistentTarget(int index) { return persistentCalls[index].target; }
        public void SetPersistentListenerState(int index, UnityEventCallState state) { persistentCalls[index].callState = state; }

        public void AddPersistentCall(PersistentCall call) { persistentCalls.Add(call); }

        /// <summary>Number of runtime listeners (not Unity API; for the host and tests).</summary>
        public int GetRuntimeListenerCount() { return Calls.Count; }

        protected void AddCall(Delegate d) { if (d != null) Calls.Add(d); }
        /// <summary>
        /// Removes only the first matching listener, unlike Unity, which removes every listener
        /// registered with the same target and method.
        /// </summary>
        protected void RemoveCall(Delegate d) { int i = Calls.IndexOf(d); if (i >= 0) Calls.RemoveAt(i); }

        public void RemoveAllListeners() { Calls.Clear(); }

        protected void InvokeAll(object[] args)
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
                call.Invoke(args);
            foreach (Delegate d in Calls.ToArray())
                Call(d, args);
        }

        protected virtual void Call(Delegate d, object[] args) { d.DynamicInvoke(args); }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { InvokeAll(new object[0]); }
        protected override void Call(Delegate d, object[] args) { ((UnityAction)d)(); }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }); }
        protected override void Call(Delegate d, object[] args) { ((UnityAction<T0>)d)((T0)args[0]); }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }); }
        protected override void Call(Delegate d, object[] args) { ((UnityAction<T0, T1>)d)((T0)args[0], (T1)args[1]); }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeAll(new object[] { arg0, arg1, arg2 }); }
        protected override void Call(Delegate d, object[] args) { ((UnityAction<T0, T1, T2>)d)((T0)args[0], (T1)args[1], (T2)args[2]); }
    }
}
