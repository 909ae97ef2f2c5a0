// Stand-in for the Unity engine's player loop (not a Unity API): runs frames of simulated time over the
// live objects (Start, FixedUpdate, Update, invokes, coroutines, OnGUI, destroys), wakes and sleeps
// objects as Unity does, fills a component's public fields as scene deserialisation would, and builds
// the placeholder prefabs that Resources.Load hands out. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal object wait;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done;

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            if (wait is Coroutine child) child.Stop();
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || Simulation.FrameCount < resumeFrame) return false;
            if (wait is WaitForSeconds) return Time.time >= resumeTime - 0.0001f;
            if (wait is WWW www) return www.isDone;
            if (wait is Coroutine child) return child.done;
            return true;
        }
    }

    public static class Simulation
    {
        /// <summary>Length of one simulated frame in seconds.</summary>
        public static float FrameTime = 0.05f;
        /// <summary>Number of children made for a null array field (enough for the highest index the scripts use).</summary>
        public static int ArrayLength = 5;
        /// <summary>The host's table: prefab or scene name -> the scripts it carries, "Script" on its root or "child/path:Script".</summary>
        public static readonly Dictionary<string, string[]> PrefabScripts = new Dictionary<string, string[]>();
        /// <summary>Where the game's log goes (the host prints it).</summary>
        public static Action<string> Output = Console.WriteLine;

        public static int FrameCount { get; private set; }
        internal static bool BuildingPrefab;
        internal static bool backPressed;
        internal static readonly HashSet<string> guiPressed = new HashSet<string>();
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly Assembly standIns = typeof(Simulation).Assembly;
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }

        internal static void Write(string line) { Output?.Invoke(line); }

        public static bool IsStandIn(Type type) { return type.Assembly == standIns; }

        /// <summary>A project script (not a stand-in) of that name, or null.</summary>
        public static Type FindScript(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a == standIns || a.IsDynamic) continue;
                Type t = a.GetType(name);
                if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
            }
            return null;
        }

        public static void PressBack() { backPressed = true; }
        public static void PressGui(string text) { guiPressed.Add(text); }

        /// <summary>The components an object holds, without adding placeholders.</summary>
        public static IEnumerable<Component> Components(GameObject g) { return g.components.ToList(); }

        /// <summary>An object and everything below it.</summary>
        public static IEnumerable<GameObject> SelfAndDescendants(GameObject g) { return g.SelfAndDescendants(); }

        public static IEnumerable<GameObject> LiveObjects()
        {
            return roots.ToList().SelectMany(r => r.SelfAndDescendants()).Where(g => !g.destroyed);
        }

        static List<MonoBehaviour> Running()
        {
            return LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().Where(m => m.enabled && !m.destroyed).ToList()).ToList();
        }

        /// <summary>Runs one frame of simulated time.</summary>
        public static void Frame()
        {
            DestroyQueued(); // what a host command destroyed goes at the end of its frame, before the next Start
            WWW.FinishPending();
            FrameCount++;
            Time.time = FrameCount * FrameTime;
            Time.deltaTime = FrameTime;
            List<MonoBehaviour> running = Running();
            foreach (MonoBehaviour mb in running)
            {
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                object result = Send(mb, "Start");
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            foreach (MonoBehaviour mb in running) if (mb.isActiveAndEnabled) Send(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in running) if (mb.isActiveAndEnabled) Send(mb, "Update");
            foreach (Invocation inv in invokes.ToList())
            {
                if (Time.time < inv.time - 0.0001f || !invokes.Contains(inv)) continue;
                if (inv.repeat < 0f) invokes.Remove(inv); else inv.time += inv.repeat;
                if (!inv.target.destroyed) Send(inv.target, inv.method);
            }
            RunCoroutines(false);
            RunCoroutines(true);
            foreach (MonoBehaviour mb in Running()) Send(mb, "OnGUI");
            DestroyQueued();
            backPressed = false;
            guiPressed.Clear();
        }

        /// <summary>Runs frames until that many seconds of simulated time have passed.</summary>
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 0.001));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Raises OnApplicationPause(paused) on every live script, as the phone does.</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Running()) Send(mb, "OnApplicationPause", paused);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in LiveObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                foreach (Coroutine co in mb.coroutines.ToList())
                    if (co.Ready(endOfFrame)) Step(co);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { routine = routine, owner = owner };
            owner.coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.Stop(); return; }
            }
            catch (Exception e)
            {
                LogException(e);
                co.Stop();
                return;
            }
            object current = co.routine.Current;
            co.resumeFrame = FrameCount + 1;
            if (current is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
            if (current is IEnumerator nested) current = StartCoroutine(co.owner, nested);
            co.wait = current;
            if (current is Coroutine child && child.done && !co.done) Step(co);
        }

        internal static void Schedule(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { target = target, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == target && i.method == method);
        }

        /// <summary>Calls a message method (any visibility) if the script has it, logging what it throws as Unity does.</summary>
        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            string key = mb.GetType().FullName + "." + message + "/" + args.Length;
            if (!messages.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = mb.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, args.Select(a => a.GetType()).ToArray(), null);
                messages[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        internal static void LogException(Exception e)
        {
            string at = (e.StackTrace ?? string.Empty).Split('\n').FirstOrDefault()?.Trim();
            Write("EXCEPTION: " + e.GetType().Name + ": " + e.Message + " " + at);
        }

        /// <summary>Awake (once) and OnEnable for a script that has come alive on an active object.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                FillSingletons(mb);
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void Activate(GameObject root)
        {
            foreach (GameObject g in root.SelfAndDescendants().ToList())
            {
                if (!g.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) Wake(mb);
            }
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject g in root.SelfAndDescendants().ToList())
            {
                // The root was active until now; below it, what was active in the hierarchy with it.
                bool wasActive = true;
                for (GameObject a = g; a != root; a = a.transform.parent.go) wasActive &= a.activeSelf;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (mb.awoken && mb.enabled && wasActive) Send(mb, "OnDisable");
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void DestroyQueued()
        {
            foreach (Object obj in destroyQueue.ToList())
            {
                destroyQueue.Remove(obj);
                if (obj.destroyed) continue;
                if (obj is GameObject g) DestroyObject(g);
                else if (obj is Component c) DestroyComponent(c, c.go.live && c.go.activeInHierarchy);
                else obj.destroyed = true;
            }
        }

        static void DestroyObject(GameObject g)
        {
            bool active = g.live && g.activeInHierarchy;
            foreach (GameObject d in g.SelfAndDescendants().ToList())
                foreach (Component c in d.components.ToList()) DestroyComponent(c, active && d.activeInHierarchy);
            foreach (GameObject d in g.SelfAndDescendants().ToList()) d.destroyed = true;
            if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            roots.Remove(g);
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                if (active && mb.enabled && mb.awoken) Send(mb, "OnDisable");
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => i.target == mb);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
            if (!(c is Transform)) c.go.components.Remove(c);
        }

        /// <summary>The first live component of that type; inactive objects too when asked.</summary>
        internal static Component Find(Type type, bool includeInactive)
        {
            return LiveObjects().Where(g => (includeInactive || g.activeInHierarchy))
                .SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        // ---- scene deserialisation stand-in ----

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsInitOnly);
        }

        /// <summary>Fills a new project script's public fields left null, as the scene would: a child named
        /// after a GameObject or stand-in component field, children for an array, empty strings and lists.</summary>
        internal static void FillFields(Component c)
        {
            if (IsStandIn(c.GetType())) return;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(c, string.Empty);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0])) f.SetValue(c, Activator.CreateInstance(t));
                else if (t.IsArray && IsSceneType(t.GetElementType()))
                {
                    Array array = Array.CreateInstance(t.GetElementType(), ArrayLength);
                    for (int i = 0; i < ArrayLength; i++) array.SetValue(SceneValue(c, f.Name + "_" + i, t.GetElementType()), i);
                    f.SetValue(c, array);
                }
                else if (IsSceneType(t)) f.SetValue(c, SceneValue(c, f.Name, t));
            }
        }

        /// <summary>A list is deserialised only when its element type is one the engine serialises; a list of a
        /// plain class without [Serializable] stays null, as in Unity.</summary>
        static bool Serializable(Type t)
        {
            return t.IsSerializable || t.IsEnum || typeof(Object).IsAssignableFrom(t);
        }

        static bool IsSceneType(Type t)
        {
            return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && IsStandIn(t) && !t.IsAbstract);
        }

        static object SceneValue(Component owner, string childName, Type t)
        {
            Transform child = owner.transform.Find(childName);
            return t == typeof(GameObject) ? (object)child.gameObject : child.gameObject.GetComponent(t);
        }

        /// <summary>A public field typed as a project singleton gets the one live instance, as the scene links it.</summary>
        static void FillSingletons(MonoBehaviour mb)
        {
            if (IsStandIn(mb.GetType())) return;
            foreach (FieldInfo f in SerializedFields(mb.GetType()))
            {
                Type t = f.FieldType;
                if (!typeof(MonoBehaviour).IsAssignableFrom(t) || IsStandIn(t) || f.GetValue(mb) != null) continue;
                if (t.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy) == null) continue;
                GameObject root = mb.gameObject;
                while (root.transform.parent != null) root = root.transform.parent.gameObject;
                Component own = root.SelfAndDescendants().SelectMany(g => g.components).FirstOrDefault(t.IsInstanceOfType);
                f.SetValue(mb, own ?? Find(t, true));
            }
        }

        // ---- prefabs and cloning ----

        /// <summary>The placeholder prefab for a Resources path: an object named after the path's last part
        /// carrying the requested script or the project script of that name, plus the host's table entries.</summary>
        internal static GameObject Prefab(string path, Type requested)
        {
            if (prefabs.TryGetValue(path, out Object cached)) return (GameObject)cached;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            BuildingPrefab = true;
            try
            {
                GameObject g = new GameObject(name);
                Type script = requested != null && typeof(Component).IsAssignableFrom(requested) && !requested.IsAbstract ? requested : FindScript(name);
                if (script != null && script != typeof(Transform)) g.AddComponent(script);
                AddTableScripts(g, name);
                prefabs[path] = g;
                return g;
            }
            finally { BuildingPrefab = false; }
        }

        /// <summary>Adds the scripts that the host's table gives for an object of that name.</summary>
        public static void AddTableScripts(GameObject g, string name)
        {
            if (!PrefabScripts.TryGetValue(name, out string[] entries)) return;
            foreach (string entry in entries)
            {
                int colon = entry.LastIndexOf(':');
                GameObject target = colon < 0 ? g : g.transform.Find(entry.Substring(0, colon)).gameObject;
                Type type = FindScript(entry.Substring(colon + 1));
                if (type != null && target.GetComponent(type) == null) target.AddComponent(type);
            }
        }

        /// <summary>Instantiate: copies the hierarchy as a live root, copying serialized fields (references
        /// into the copied hierarchy point at the copies), then wakes it.</summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component[]> pairs = new List<Component[]>();
            GameObject copy = CloneTree(original, null, map, pairs);
            copy.name = original.name + "(Clone)";
            copy.instantiated = true;
            foreach (Component[] pair in pairs) CopyFields(pair[0], pair[1], map);
            roots.Add(copy);
            if (copy.activeSelf) Activate(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component[]> pairs)
        {
            GameObject c = new GameObject(src.name, parent) { live = true };
            if (parent == null) roots.Remove(c);
            if (!src.activeSelf) c.SetActive(false);
            map[src] = c;
            map[src.transform] = c.transform;
            c.transform.localPosition = src.transform.localPosition;
            c.transform.localScale = src.transform.localScale;
            c.transform.localRotation = src.transform.localRotation;
            foreach (Component comp in src.components.Where(x => !(x is Transform)))
            {
                Component cc = (Component)Activator.CreateInstance(comp.GetType(), true);
                cc.go = c;
                c.components.Add(cc);
                map[comp] = cc;
                pairs.Add(new[] { comp, cc });
            }
            foreach (Transform child in src.transform.children) CloneTree(child.go, c.transform, map, pairs);
            return c;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            bool standIn = IsStandIn(from.GetType());
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.Public | (standIn ? BindingFlags.NonPublic : 0);
                foreach (FieldInfo f in t.GetFields(flags).Where(x => !x.IsInitOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (value is Array a && !a.GetType().GetElementType().IsValueType)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // ---- what the host shows ----

        /// <summary>The live scene as text: active objects, their scripts, label texts, sprites and values.</summary>
        public static string Tree()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (GameObject root in roots.ToList()) Describe(root, 0, sb);
            return sb.ToString();
        }

        static void Describe(GameObject g, int depth, System.Text.StringBuilder sb)
        {
            if (!g.activeSelf || g.destroyed) return;
            sb.Append(' ', depth * 2).Append(g.name);
            List<string> scripts = g.components.Where(c => !IsStandIn(c.GetType())).Select(c => c.GetType().Name).ToList();
            if (scripts.Count > 0) sb.Append(" [").Append(string.Join(", ", scripts)).Append(']');
            foreach (Component c in g.components)
            {
                string d = c.Describe();
                if (d != null) sb.Append(' ').Append(d);
            }
            sb.Append('\n');
            foreach (Transform child in g.transform.children.ToList()) Describe(child.go, depth + 1, sb);
        }

        /// <summary>The live object at a name or a/b/c path (the last part matched anywhere below the first).</summary>
        public static GameObject FindObject(string path)
        {
            string[] parts = path.Split('/');
            IEnumerable<GameObject> found = LiveObjects().Where(g => g.activeInHierarchy && g.name == parts[0]);
            for (int i = 1; i < parts.Length; i++)
            {
                string part = parts[i];
                found = found.SelectMany(g => g.SelfAndDescendants().Skip(1)).Where(g => g.activeInHierarchy && g.name == part);
            }
            return found.LastOrDefault();
        }
    }
}
