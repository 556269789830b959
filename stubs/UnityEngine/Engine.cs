// Stand-in for Unity's player loop: object registry, lifecycle messages, coroutines, Invoke and the frame clock (driven by host/ and tests/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every Step advances the clocks by this fixed 1/60 s, scaled by timeScale for deltaTime.
        /// Unity measures the real time each frame took instead, so frame timing in this stub is
        /// exact and repeatable but independent of how long a frame actually takes.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public static bool QuitRequested { get; internal set; }

        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Coroutine, Async }

        enum Pass { Fixed, Update, EndOfFrame }

        sealed class Messages
        {
            /// <summary>
            /// These nine are the only script messages this stub ever sends. Unity also dispatches
            /// others, such as OnGUI, OnApplicationFocus, OnApplicationQuit and the physics
            /// collision and trigger callbacks, which are never called here.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationPause;
        }

        sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public double at;
            public float repeat;
            public bool cancelled;
        }

        internal static double time, unscaledTime, fixedTime, levelLoadTime;
        internal static float deltaTime, unscaledDeltaTime;
        internal static float timeScale = 1f;
        internal static float fixedDeltaTime = 0.02f;
        internal static int frameCount;
        internal static bool inFixed;
        internal static bool inFrame;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<GameObject> deferred = new List<GameObject>();
        static readonly HashSet<GameObject> deferredSet = new HashSet<GameObject>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
        static int deferDepth;

        public static void Reset()
        {
            deferDepth = 0;
            deferred.Clear();
            deferredSet.Clear();
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
            objects.Clear();
            pendingStart.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            time = unscaledTime = fixedTime = levelLoadTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            inFixed = inFrame = false;
            QuitRequested = false;
            AudioListener.volume = 1f;
            Input.Clear();
            SceneManager.ResetAll();
            Resources.ClearCache();
            PlayerPrefs.DropCache();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < n; i++) Step();
        }

        public static void Step()
        {
            inFrame = true;
            try
            {
                frameCount++;
                unscaledDeltaTime = FrameTime;
                deltaTime = FrameTime * timeScale;
                unscaledTime += FrameTime;
                time += deltaTime;
                Input.BeginFrame();
                RunStarts();
                // Every fixed step owed is run here, with no limit like Unity's
                // Time.maximumDeltaTime, and no physics is simulated between the FixedUpdate
                // calls. For example, with timeScale 60 each frame adds 1 s to time, so one Step
                // runs 50 FixedUpdate passes at the default 0.02 s.
                while (fixedTime + fixedDeltaTime <= time + 1e-7)
                {
                    fixedTime += fixedDeltaTime;
                    inFixed = true;
                    try
                    {
                        CallAll(m => m.FixedUpdate);
                        Resume(Pass.Fixed);
                    }
                    finally
                    {
                        inFixed = false;
                    }
                }
                RunStarts();
                foreach (GameObject g in objects.ToArray())
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (Component c in g.components.ToArray())
                        if (c.enabledState && !c.destroyed) c.EngineUpdate();
                }
                CallAll(m => m.Update);
                RunInvokes();
                Resume(Pass.Update);
                CallAll(m => m.LateUpdate);
                ProcessDestroys();
                Resume(Pass.EndOfFrame);
                ProcessDestroys();
                SceneManager.ProcessPending();
            }
            finally
            {
                inFrame = false;
            }
        }

        public static void Tap(Vector3 screenPosition) => Input.QueueTap(screenPosition);

        public static void SetTouchCount(int n) => Input.SetHeld(n);

        public static void PressKey(KeyCode key) => Input.QueueKey(key);

        public static void ApplicationPause(bool paused)
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    {
                        var m = MessagesOf(mb.GetType()).OnApplicationPause;
                        if (m != null) Call(mb, m, new object[] { paused });
                    }
                }
            }
        }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
            g.sceneHandle = SceneManager.CurrentHandle;
        }

        internal static List<GameObject> AllObjects() => new List<GameObject>(objects);

        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            var found = new List<Object>();
            foreach (GameObject g in objects)
            {
                if (g.destroyed || (!includeInactive && !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (Component c in g.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found;
        }

        internal static void MoveToScene(GameObject g, int handle)
        {
            g.sceneHandle = handle;
            foreach (Transform c in g.transform.children) MoveToScene(c.gameObject, handle);
        }

        internal static void BeginBatch() => deferDepth++;

        internal static void EndBatch()
        {
            if (--deferDepth > 0) return;
            deferDepth = 0;
            var list = deferred.ToArray();
            deferred.Clear();
            deferredSet.Clear();
            foreach (GameObject g in list) RefreshTree(g);
        }

        internal static void Refresh(GameObject g, bool recursive)
        {
            if (g.destroyed) return;
            if (deferDepth > 0)
            {
                if (deferredSet.Add(g)) deferred.Add(g);
                return;
            }
            if (recursive) RefreshTree(g);
            else RefreshObject(g);
        }

        static void RefreshTree(GameObject g)
        {
            if (g.destroyed) return;
            RefreshObject(g);
            foreach (Transform c in g.transform.children.ToArray()) RefreshTree(c.gameObject);
        }

        static void RefreshObject(GameObject g)
        {
            if (!g.activeInHierarchy)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.enabledState)
                    {
                        c.enabledState = false;
                        if (c is MonoBehaviour mb) CallMessage(mb, MessagesOf(mb.GetType()).OnDisable);
                    }
                    if (c is MonoBehaviour owner) StopCoroutines(owner, co => true);
                }
                return;
            }
            foreach (Component c in g.components.ToArray())
            {
                if (c.destroyed || c.go != g) continue;
                if (!g.activeInHierarchy) return;
                var mb = c as MonoBehaviour;
                if (!c.awoken)
                {
                    c.awoken = true;
                    if (mb != null) CallMessage(mb, MessagesOf(mb.GetType()).Awake);
                    if (c.destroyed || !g.activeInHierarchy) continue;
                }
                bool shouldBeEnabled = !(c is Behaviour b) || b.enabledFlag;
                if (shouldBeEnabled && !c.enabledState)
                {
                    c.enabledState = true;
                    if (mb != null)
                    {
                        CallMessage(mb, MessagesOf(mb.GetType()).OnEnable);
                        if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
                    }
                    else c.started = true;
                }
                else if (!shouldBeEnabled && c.enabledState)
                {
                    c.enabledState = false;
                    if (mb != null) CallMessage(mb, MessagesOf(mb.GetType()).OnDisable);
                }
            }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                MonoBehaviour mb = pendingStart[0];
                pendingStart.RemoveAt(0);
                if (mb.destroyed || mb.started || !mb.enabledState) continue;
                mb.started = true;
                var start = MessagesOf(mb.GetType()).Start;
                if (start == null) continue;
                object r = Call(mb, start, null);
                if (r is IEnumerator e) StartCoroutine(mb, e, null);
            }
        }

        static void CallAll(Func<Messages, MethodInfo> pick)
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !mb.enabledState || !mb.started || mb.destroyed) continue;
                    var m = pick(MessagesOf(mb.GetType()));
                    if (m != null) Call(mb, m, null);
                }
            }
        }

        static void CallMessage(MonoBehaviour mb, MethodInfo m)
        {
            if (m != null) Call(mb, m, null);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static Messages MessagesOf(Type t)
        {
            if (messageCache.TryGetValue(t, out var m)) return m;
            m = new Messages
            {
                Awake = FindMessage(t, "Awake", Type.EmptyTypes),
                OnEnable = FindMessage(t, "OnEnable", Type.EmptyTypes),
                Start = FindMessage(t, "Start", Type.EmptyTypes),
                Update = FindMessage(t, "Update", Type.EmptyTypes),
                LateUpdate = FindMessage(t, "LateUpdate", Type.EmptyTypes),
                FixedUpdate = FindMessage(t, "FixedUpdate", Type.EmptyTypes),
                OnDisable = FindMessage(t, "OnDisable", Type.EmptyTypes),
                OnDestroy = FindMessage(t, "OnDestroy", Type.EmptyTypes),
                OnApplicationPause = FindMessage(t, "OnApplicationPause", new[] { typeof(bool) }),
            };
            messageCache[t] = m;
            return m;
        }

        static MethodInfo FindMessage(Type t, string name, Type[] parameters)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (m != null) return m;
            }
            return null;
        }

        internal static MethodInfo FindMethod(Type type, string name, bool withArgument)
        {
            var key = (type, name, withArgument);
            if (methodCache.TryGetValue(key, out var found)) return found;
            MethodInfo best = null;
            for (Type t = type; t != null && best == null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == (withArgument ? 1 : 0)) { best = m; break; }
                    if (n <= 1 && best == null) best = m;
                }
            }
            methodCache[key] = best;
            return best;
        }

        internal static IEnumerable<Type> RequiredComponents(Type type)
        {
            foreach (RequireComponent a in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (a.m_Type0 != null) yield return a.m_Type0;
        }

        internal static bool CanStartCoroutine(MonoBehaviour owner)
        {
            if (owner.destroyed || owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return false;
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null || !CanStartCoroutine(owner)) return null;
            var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == (object)owner && match(co))
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object yielded = top.Current;
                co.waitFrame = frameCount;
                co.waitTarget = null;
                switch (yielded)
                {
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        co.wait = Wait.Seconds;
                        co.waitUntil = time + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.wait = Wait.EndOfFrame;
                        return;
                    case WaitForFixedUpdate _:
                        co.wait = Wait.FixedUpdate;
                        return;
                    case Coroutine other:
                        co.wait = Wait.Coroutine;
                        co.waitTarget = other;
                        return;
                    case AsyncOperation op:
                        co.wait = Wait.Async;
                        co.waitTarget = op;
                        return;
                    default:
                        co.wait = Wait.NextFrame;
                        return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        static void Resume(Pass pass)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { Finish(co); continue; }
                bool ready;
                switch (co.wait)
                {
                    case Wait.NextFrame: ready = pass == Pass.Update && frameCount > co.waitFrame; break;
                    case Wait.Seconds: ready = pass == Pass.Update && frameCount > co.waitFrame && time + 1e-6 >= co.waitUntil; break;
                    case Wait.EndOfFrame: ready = pass == Pass.EndOfFrame; break;
                    case Wait.FixedUpdate: ready = pass == Pass.Fixed; break;
                    case Wait.Coroutine: ready = pass == Pass.Update && ((Coroutine)co.waitTarget).done; break;
                    default: ready = pass == Pass.Update && ((AsyncOperation)co.waitTarget).isDone; break;
                }
                if (ready) Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, name = name, at = time + delay, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.owner == (object)owner && (name == null || e.name == name))
                {
                    e.cancelled = true;
                    invokes.Remove(e);
                }
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in invokes)
                if (e.owner == (object)owner && (name == null || e.name == name)) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.cancelled) continue;
                if (e.owner.destroyed) { invokes.Remove(e); continue; }
                if (time + 1e-6 < e.at) continue;
                if (e.repeat > 0f) e.at += e.repeat;
                else invokes.Remove(e);
                var m = FindMethod(e.owner.GetType(), e.name, false);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                    continue;
                }
                Call(e.owner, m, null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, time + Math.Max(0f, delay)));
        }

        static void ProcessDestroys()
        {
            foreach (var p in pendingDestroy.ToArray())
            {
                if (time + 1e-6 < p.Value) continue;
                pendingDestroy.Remove(p);
                DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                g.transform.DetachFromParent();
                DestroyTree(g);
                return;
            }
            if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c);
                c.go?.components.Remove(c);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Component c in g.components.ToArray())
                if (c.enabledState && c is MonoBehaviour)
                {
                    c.enabledState = false;
                    CallMessage((MonoBehaviour)c, MessagesOf(c.GetType()).OnDisable);
                }
            foreach (Component c in g.components.ToArray()) DestroyComponent(c);
            g.destroyed = true;
            objects.Remove(g);
            foreach (Transform child in g.transform.children.ToArray()) DestroyTree(child.gameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (c.enabledState)
                {
                    c.enabledState = false;
                    CallMessage(mb, MessagesOf(mb.GetType()).OnDisable);
                }
                if (c.awoken) CallMessage(mb, MessagesOf(mb.GetType()).OnDestroy);
                StopCoroutines(mb, co => true);
                CancelInvokes(mb, null);
                pendingStart.Remove(mb);
            }
            c.enabledState = false;
            c.destroyed = true;
        }

        internal static void ResetLevelTime() => levelLoadTime = time;
    }
}
