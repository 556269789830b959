// Stand-in for UnityEngine.GameObject.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal int sceneHandle;
        internal int serial;
        Transform tr;

        public GameObject() : this("New Game Object", false)
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tr = rect ? new RectTransform() : new Transform();
            Attach(tr);
            Engine.Register(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept here; Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string can be set here; Unity throws when the tag is not defined in the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;
        public Scene scene => new Scene(sceneHandle);

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = tr; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            Engine.Refresh(this, true);
        }

        internal void SetActiveSilently(bool value) => activeSelfFlag = value;

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        internal void ReplaceTransform(Transform t)
        {
            components[components.IndexOf(tr)] = t;
            t.go = this;
            tr = t;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (!(tr is RectTransform)) tr.ConvertToRect();
                return tr;
            }
            if (componentType == typeof(Transform)) return tr;
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            foreach (Type required in Engine.RequiredComponents(componentType))
                if (GetComponent(required) == null) AddComponent(required);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Engine.Refresh(this, false);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list, false);
            return list.ToArray();
        }

        static bool Collect<T>(GameObject g, bool includeInactive, List<T> list, bool firstOnly)
        {
            if (g.destroyed || (!includeInactive && !g.activeInHierarchy)) return false;
            foreach (Component c in g.components)
            {
                if (!c.destroyed && c is T t)
                {
                    list.Add(t);
                    if (firstOnly) return true;
                }
            }
            foreach (Transform child in g.tr.children.ToArray())
                if (Collect(child.gameObject, includeInactive, list, firstOnly) && firstOnly) return true;
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components)
                    if (!c.destroyed && c is T found) return found;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in Engine.AllObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (name.IndexOf('/') < 0 ? g.name == name : Transform.MatchesPath(g.tr, name)) return g;
            }
            return null;
        }
    }
}
