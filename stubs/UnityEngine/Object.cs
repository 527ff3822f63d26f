// Stand-in for the Unity engine (Unity can't be had here): objects, game objects and components,
// with the engine's rules for the game's scripts: a destroyed object compares equal to null, and
// Instantiate clones a game object with its children and components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        // As in the engine, a destroyed object is equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            if (!aLive || !bLive) return aLive == bLive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static void Destroy(Object obj)
        {
            // Destruction happens at once in this stub, with the children, components and
            // OnDestroy handled before Destroy returns, whereas Unity defers Object.Destroy until
            // after the current frame's update loop.
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray())
                    Destroy(child.gameObject);
                foreach (var c in go.components.ToArray())
                    c.Destroyed();
                go.destroyed = true;
                go.transform.SetParent(null, false);
                Engine.objects.Remove(go);
            }
            else if (obj is Component c)
            {
                c.Destroyed();
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.persistent = true;
        }

        /// <summary>
        /// Clones the original's game object with its children and components; references to
        /// objects inside the clone point to their copies. Awake runs at once on the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            Engine.suspendAwake++;
            Clone(source, map).name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component c) c.Remap(map);
            Engine.suspendAwake--;
            Engine.AwakePending();
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            copy.active = source.active;
            copy.components.Clear();
            foreach (var c in source.components)
            {
                var cc = c.Copy();
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool persistent;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Deactivating ends the coroutines of every behaviour below; activating wakes the
        /// behaviours that never had their Awake.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value)
            {
                Engine.AwakePending();
                return;
            }
            foreach (var b in GetComponentsInChildren<MonoBehaviour>(true))
                b.StopAllCoroutines();
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default(T);
        }

        /// <summary>
        /// Adds the components that the type's RequireComponent attributes name first; a
        /// RectTransform takes the place of the Transform.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Exists(r.required.IsInstanceOfType)) AddComponent(r.required);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is RectTransform rt)
            {
                rt.Take(transform);
                components[0] = rt;
            }
            else components.Add(c);
            Engine.AwakePending();
            return c;
        }

        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in components)
                if (c is T t) list.Add(t);
            foreach (var child in transform.children)
                child.gameObject.Collect(list, includeInactive);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;
        GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; name = value.name; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            var all = gameObject.GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>(false);
        }

        internal virtual void Destroyed()
        {
            if (destroyed) return;
            if (awoken) Engine.Send(this, "OnDestroy");
            destroyed = true;
        }

        internal virtual Component Copy()
        {
            var c = (Component)MemberwiseClone();
            c.awoken = c.started = false;
            return c;
        }

        /// <summary>Points the copy's fields that hold an original object at its copy.</summary>
        internal void Remap(Dictionary<Object, Object> map)
        {
            for (var t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(this) is Object o && map.TryGetValue(o, out var copy))
                        f.SetValue(this, copy);
                }
            }
        }
    }

    public class Behaviour : Component
    {
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 scale = new Vector3(1, 1, 1);

        public Vector3 localPosition { get; set; }

        public Vector3 localScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Vector3 position
        {
            // Only positions are added here, so a parent's scale and rotation never move a child,
            // unlike Unity, where world position goes through the whole parent transform.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays) position = world;
        }

        public Transform Find(string childName)
        {
            // Only a direct child whose name matches exactly is found in this stub, while Unity's
            // Transform.Find also takes a slash-separated path down several levels.
            return children.Find(c => c.gameObject.name == childName);
        }

        internal override Component Copy()
        {
            var t = (Transform)base.Copy();
            t.children = new List<Transform>();
            t.parentTransform = null;
            return t;
        }

        internal void Take(Transform old)
        {
            localPosition = old.localPosition;
            scale = old.scale;
            children.AddRange(old.children);
            foreach (var c in children) c.parentTransform = this;
            if (old.parentTransform != null)
            {
                var siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = this;
            }
            parentTransform = old.parentTransform;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 pivot { get; set; }
    }
}
