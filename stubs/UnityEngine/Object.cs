// Stand-in for the Unity engine (UnityEngine): the object model. Objects, components, game objects and
// the transform hierarchy, with Unity's life cycle run by Simulation (see Simulation.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string mName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return mName; } set { mName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// This uses the short type name, whereas Unity prints the full one, as in "name
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>Clones a game object (or a component's game object) as a live root, waking it as Unity does;
        /// an asset (a texture) is copied.</summary>
        public static Object Instantiate(Object original)
        {
            if (original is Component c)
            {
                GameObject copy = Simulation.Clone(c.gameObject);
                return copy.components[c.gameObject.components.IndexOf(c)];
            }
            // The shallow copy keeps the original's name, whereas Unity appends "(Clone)" to the
            // name of anything it instantiates.
            if (!(original is GameObject)) return (Object)original.MemberwiseClone();
            return Simulation.Clone((GameObject)original);
        }

        public static void Destroy(Object obj) { Simulation.QueueDestroy(obj); }

        public static Object FindObjectOfType(Type type) { return Simulation.Find(type, false); }
    }

    public class ScriptableObject : Object { }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }

        /// <summary>What the host's tree shows for this component (label text, sprite, value); null for nothing.</summary>
        internal virtual string Describe() { return null; }
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (this is MonoBehaviour mb && go != null && go.live && go.activeInHierarchy && mb.awoken)
                    Simulation.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return mEnabled && go != null && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Simulation.StartCoroutine(this, routine);
        }

        public void StopCoroutine(System.Collections.IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.Where(c => c.routine == routine).ToList()) co.Stop();
        }

        public void StopAllCoroutines() { foreach (Coroutine co in coroutines.ToList()) co.Stop(); }

        public void Invoke(string methodName, float time) { Simulation.Schedule(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Simulation.Schedule(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Simulation.CancelInvoke(this, methodName); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live;
        /// <summary>The root of an Instantiate copy (a prefab brought to life).</summary>
        internal bool instantiated;
        bool mActive = true;
        readonly Transform mTransform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, null) { }

        internal GameObject(string name, Transform parent)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.go = this;
            components.Add(mTransform);
            live = parent == null ? !Simulation.BuildingPrefab : parent.go.live;
            if (parent != null) mTransform.Attach(parent);
            else if (live) Simulation.roots.Add(this);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActive; } }
        public bool activeInHierarchy
        {
            get { return mActive && (mTransform.parent == null || mTransform.parent.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (mActive == value) return;
            bool before = activeInHierarchy;
            mActive = value;
            bool after = activeInHierarchy;
            if (!live || before == after) return;
            if (after) Simulation.Activate(this);
            else Simulation.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Simulation.FillFields(c);
            if (live && activeInHierarchy && c is MonoBehaviour mb) Simulation.Wake(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        /// <summary>The component of that type; a missing stand-in component is added as a blank
        /// placeholder (scene content is not shipped), a missing project script stays null.</summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            if (Simulation.IsStandIn(type) && !type.IsAbstract && typeof(Component).IsAssignableFrom(type))
                return AddComponent(type);
            return null;
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in mTransform.children.ToList())
                foreach (GameObject g in child.go.SelfAndDescendants()) yield return g;
        }
    }

    public class Transform : Component, IEnumerable<Transform>
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform mParent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value); }
        }

        /// <summary>
        /// Local position, rotation and scale are left unchanged here, as if Unity's
        /// worldPositionStays were false; Unity's SetParent(parent) and the parent setter instead
        /// adjust them to keep the world pose.
        /// </summary>
        public void SetParent(Transform value)
        {
            if (mParent == value) return;
            bool before = go.live && go.activeInHierarchy;
            if (mParent != null) mParent.children.Remove(this);
            else Simulation.roots.Remove(go);
            if (value != null) Attach(value);
            else { mParent = null; if (go.live) Simulation.roots.Add(go); }
            bool after = go.live && go.activeInHierarchy;
            if (!before && after) Simulation.Activate(go);
            else if (before && !after) Simulation.Deactivate(go);
        }

        internal void Attach(Transform value)
        {
            mParent = value;
            value.children.Add(this);
        }

        /// <summary>The child at that name or a/b/c path; a missing child is made as a blank
        /// placeholder, since the scene content that would hold it is not shipped.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = t.children.FirstOrDefault(c => c.go.name == part && !c.go.destroyed);
                t = next ?? new GameObject(part, t).transform;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public IEnumerator<Transform> GetEnumerator() { return children.ToList().GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
