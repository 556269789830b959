// Stand-in for UnityEngine.Events (UnityEvent with runtime listeners and the scene's persistent targets).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<KeyValuePair<Object, string>> m_PersistentCalls = new List<KeyValuePair<Object, string>>();

        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        public Object GetPersistentTarget(int index) => m_PersistentCalls[index].Key;
        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].Value;

        // Stand-in only: what the scene file holds as a persistent call, added by the scene builders.
        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new KeyValuePair<Object, string>(target, methodName));
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (KeyValuePair<Object, string> call in m_PersistentCalls.ToArray())
            {
                if (call.Key == null) continue;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                MethodInfo method = null;
                for (Type t = call.Key.GetType(); t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                    {
                        // Matches by name and parameter count only and always passes the event's
                        // own arguments; Unity also stores a persistent call's argument mode and
                        // can pass a fixed value set in the inspector.
                        if (m.Name == call.Value && m.GetParameters().Length == args.Length) { method = m; break; }
                    }
                }
                if (method == null) throw new MissingMethodException(call.Key.GetType().Name, call.Value);
                try
                {
                    method.Invoke(call.Key, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction call) { m_Calls.RemoveAll(c => c == call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Calls.RemoveAll(c => c == call); }
        public void RemoveAllListeners() { m_Calls.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}
