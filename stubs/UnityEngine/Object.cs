// Stand-in for UnityEngine.Object: identity, Unity null semantics, Destroy, Instantiate and the Find functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID() => instanceId;

        internal static bool IsAlive(Object o) => (object)o != null && !o.destroyed;

        public static implicit operator bool(Object o) => IsAlive(o);

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = IsAlive(a), bAlive = IsAlive(b);
            if (!aAlive || !bAlive) return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other)
        {
            if (other == null) return !IsAlive(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode() => instanceId;

        /// <summary>
        /// (object)this is never null inside an instance call, so a destroyed object still prints
        /// its name and type in this stub, whereas Unity prints null for a destroyed object.
        /// </summary>
        public override string ToString() => (object)this == null ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if ((object)obj == null) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsAlive(go)) SceneManagement.SceneManager.MoveToDontDestroy(go.transform.root.gameObject);
        }

        public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object => (T)Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                // An object that is neither a GameObject nor a Component is cloned here without
                // running its constructor or field initializers. Every instance field is then
                // deep-copied, serialized or not. Unity constructs the clone normally and copies
                // only its serialized data.
                Object asset = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                map[original] = asset;
                CopyFields(original, asset, map, true);
                asset.instanceId = ++nextId;
                asset.destroyed = false;
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            CloneHierarchy(source, parent, worldSpace, position, rotation, copies);
            return (Object)copies[original];
        }

        static void CloneHierarchy(GameObject source, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation, Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root;
            Engine.BeginBatch();
            try
            {
                root = CreateCopies(source, null, map, pairs);
                root.name = source.name + "(Clone)";
                foreach (var p in pairs) CopyComponent(p.Key, p.Value, map);
                Transform st = source.transform, rt = root.transform;
                rt.SetLocal(st.localPosition, st.localRotation, st.localScale);
                if (parent != null)
                {
                    if (worldSpace && position == null) { rt.SetParent(parent, false); rt.position = st.position; rt.rotation = st.rotation; }
                    else rt.SetParent(parent, false);
                }
                else if (position == null)
                {
                    rt.SetLocal(st.position, st.rotation, st.localScale);
                }
                if (position != null) { rt.position = position.Value; rt.rotation = rotation.Value; }
                Engine.Refresh(root, true);
            }
            finally
            {
                Engine.EndBatch();
            }
        }

        static GameObject CreateCopies(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(source.name, source.transform is RectTransform);
            map[source] = go;
            go.layer = source.layer;
            go.tag = source.tag;
            go.SetActiveSilently(source.activeSelf);
            if (parent != null) go.transform.SetParent(parent, false);
            map[source.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, go.transform));
            foreach (Component c in source.components)
            {
                if (c is Transform || !IsAlive(c)) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
                go.Attach(nc);
            }
            foreach (Transform child in source.transform.children.ToArray())
                if (IsAlive(child)) CreateCopies(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static void CopyComponent(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Transform ft)
            {
                var tt = (Transform)to;
                tt.SetLocal(ft.localPosition, ft.localRotation, ft.localScale);
                if (ft is RectTransform fr) ((RectTransform)tt).CopyRect(fr);
                return;
            }
            if (from is Behaviour fb) ((Behaviour)to).enabledFlag = fb.enabledFlag;
            CopyFields(from, to, map, IsEngineType(from.GetType()));
        }

        static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();

        static FieldInfo[] CopiedFields(Type type, bool all)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue((type, all), out var fields)) return fields;
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                    && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    bool engineType = IsEngineType(t);
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) || f.IsDefined(typeof(SerializeField), false);
                        if (all || engineType || serialized) list.Add(f);
                    }
                }
                fields = list.ToArray();
                fieldCache[(type, all)] = fields;
                return fields;
            }
        }

        static bool IsEngineType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);

        static readonly Dictionary<Type, bool> referenceCache = new Dictionary<Type, bool>();

        static bool HasReferences(Type t)
        {
            lock (referenceCache)
            {
                if (referenceCache.TryGetValue(t, out bool has)) return has;
                referenceCache[t] = false;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.FieldType.IsValueType || (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && HasReferences(f.FieldType))) has = true;
                referenceCache[t] = has;
                return has;
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool all)
        {
            foreach (var f in CopiedFields(from.GetType(), all))
            {
                object v = f.GetValue(from);
                bool ok;
                object nv = CloneValue(v, map, out ok);
                // Some values cannot be cloned, such as a reference to a class without
                // [Serializable]. If the new instance's constructor left that field null, the copy
                // gets the original object, so source and clone share it. Unity does not serialize
                // such fields, so its clone keeps whatever its own constructor set.
                if (ok) f.SetValue(to, nv);
                else if (f.GetValue(to) == null) f.SetValue(to, v);
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map, out bool ok)
        {
            ok = true;
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object uo) return map.TryGetValue(uo, out object m) ? m : uo;
            if (t.IsValueType)
            {
                if (t.IsPrimitive || t.IsEnum || !HasReferences(t)) return v;
                object box = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, box, map, true);
                return box;
            }
            if (v is string || v is Type || v is Delegate) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map, out _), i);
                return na;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(CloneValue(e, map, out _));
                return nl;
            }
            // Dictionaries are deep-copied like lists in this stub. Unity does not serialize
            // Dictionary fields and so never carries them over to a clone.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in (IDictionary)v) nd[CloneValue(e.Key, map, out _)] = CloneValue(e.Value, map, out _);
                return nd;
            }
            bool engineType = IsEngineType(t);
            if (engineType || t.IsDefined(typeof(SerializableAttribute), false))
            {
                object n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                CopyFields(v, n, map, true);
                return n;
            }
            ok = false;
            return null;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindAll(type, false)) return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object[] FindObjectsOfType(Type type) => Engine.FindAll(type, false).ToArray();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = Engine.FindAll(typeof(T), false);
            var result = new T[found.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)found[i];
            return result;
        }
    }
}
