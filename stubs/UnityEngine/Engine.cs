// Stand-in for the Unity engine loop (Unity is not here): the host API, the scene list, loading, messages, coroutines, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_scene = new List<GameObject>();
        static readonly List<GameObject> s_templates = new List<GameObject>();
        static readonly List<MonoBehaviour> s_deferred = new List<MonoBehaviour>();
        static readonly List<Object> s_toDestroy = new List<Object>();
        static readonly List<Routine> s_routines = new List<Routine>();
        static readonly Dictionary<(Type, string), KeyValuePair<MethodInfo, int>> s_messages = new Dictionary<(Type, string), KeyValuePair<MethodInfo, int>>();
        static readonly Dictionary<Type, bool> s_plain = new Dictionary<Type, bool>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static bool s_loading;
        internal static int s_frame;
        static int s_awakened;

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public Coroutine handle;
            public int frame;          // frame of the last yield: resumes in a later frame
            public double until = -1;  // WaitForSeconds: Time.time to reach
            public Coroutine wait;     // a yielded coroutine to wait for
            public bool done;
        }

        /// <summary>Set by Application.LoadLevel(n); -1 when none. The host loads it after Step and sets -1.</summary>
        public static int PendingLevel { get; set; } = -1;

        /// <summary>Set by Application.Quit().</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Live scene objects (roots and children) in creation order.</summary>
        public static IList<GameObject> SceneObjects => s_scene.FindAll(g => !g.m_dead);

        /// <summary>Drops every object and template; time to 0, timeScale 1; input and GUI cleared.</summary>
        public static void Reset()
        {
            DropAll();
            Time.ResetClock();
            Input.Reset();
            GUI.Reset();
            PendingLevel = -1;
            QuitRequested = false;
            Application.loadedLevel = 0;
            s_loading = false;
            s_frame = 0;
            Object.ResetIds();
        }

        /// <summary>Destroys all scene objects and templates; Awake of components added until EndLoad is deferred.</summary>
        public static void BeginLoad(int level)
        {
            DropAll();
            Application.loadedLevel = level;
            Time.timeSinceLevelLoad = 0;
            s_loading = true;
        }

        /// <summary>Loading off; Awake for every deferred component still alive, in creation order.</summary>
        public static void EndLoad()
        {
            s_loading = false;
            MonoBehaviour[] due = s_deferred.ToArray();
            s_deferred.Clear();
            foreach (MonoBehaviour mb in due)
                if (!mb.m_dead && !mb.m_go.m_template) { mb.m_awake = ++s_awakened; Call(mb, "Awake", null); }
        }

        /// <summary>go and its children leave the scene: a prefab, never awaked, updated, found or hit.</summary>
        public static void MakeTemplate(GameObject go)
        {
            go.m_template = true;
            s_scene.Remove(go);
            s_templates.Add(go);
            foreach (Transform child in go.transform.m_children) MakeTemplate(child.m_go);
        }

        /// <summary>Sends OnMouseUp() to the scripts of go.</summary>
        public static void MouseUp(GameObject go)
        {
            if (Object.Alive(go)) SendMessage(go, "OnMouseUp", null);
        }

        /// <summary>One frame, in the contract's order.</summary>
        public static void Step()
        {
            s_frame++;
            Time.Advance();
            Input.BeginFrame();
            GUI.BeginFrame();
            foreach (MonoBehaviour mb in Scripts().OrderBy(m => m.m_awake))
            {
                if (mb.m_started || mb.m_awake == 0 || mb.m_born >= s_frame || !Runs(mb)) continue;
                mb.m_started = true;
                Call(mb, "Start", null);
            }
            Broadcast("Update");
            if (Time.timeScale != 0)
            {
                // FixedUpdate and one physics step run exactly once per frame, after Update,
                // whenever timeScale is not 0; Unity runs them before Update, zero or more times
                // per frame by its fixed timestep.
                Broadcast("FixedUpdate");
                Physics.Step();
            }
            RunCoroutines();
            Broadcast("LateUpdate");
            // OnGUI is sent once per frame here; Unity calls it at least twice per frame, for
            // layout and for repaint, plus once per input event.
            Broadcast("OnGUI");
            GUI.EndFrame();
            RemoveDestroyed();
        }

        // ---- objects ----

        internal static void Register(GameObject go) { s_scene.Add(go); }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = go;
            go.m_comps.Add(c);
            if (c is MonoBehaviour mb) mb.m_born = s_frame;
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type == typeof(Transform))
            {
                Console.WriteLine("AddComponent: " + type + " is not a component that can be added");
                return null;
            }
            Component c = CreateComponent(go, type);
            InitSerializable(c, 0);
            if (c is MonoBehaviour mb) Awaken(mb);
            return c;
        }

        /// <summary>Awake now, or at EndLoad while loading; never for templates.</summary>
        internal static void Awaken(MonoBehaviour mb)
        {
            if (mb.m_go.m_template) return;
            if (s_loading) { s_deferred.Add(mb); return; }
            // Awake is sent whether or not the GameObject is active in the hierarchy; Unity holds
            // back Awake on an inactive GameObject until it is activated.
            mb.m_awake = ++s_awakened;
            Call(mb, "Awake", null);
        }

        // Unity's loading gives every public field of a [Serializable] plain class an instance.
        static void InitSerializable(object target, int depth)
        {
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.IsInitOnly || !IsPlainSerializable(f.FieldType)) continue;
                object v = f.GetValue(target);
                if (v == null)
                {
                    v = Activator.CreateInstance(f.FieldType);
                    f.SetValue(target, v);
                }
                if (depth < 7) InitSerializable(v, depth + 1);
            }
        }

        internal static bool IsPlainSerializable(Type t)
        {
            if (s_plain.TryGetValue(t, out bool yes)) return yes;
            string ns = t.Namespace ?? "";
            yes = t.IsClass && !t.IsAbstract && !t.IsArray && !t.IsGenericType && t != typeof(string)
                && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && !ns.StartsWith("System") && !ns.StartsWith("UnityScript") && !ns.StartsWith("Boo")
                && t.GetConstructor(Type.EmptyTypes) != null;
            s_plain[t] = yes;
            return yes;
        }

        internal static Type FindComponentType(string name)
        {
            if (s_types.TryGetValue(name, out Type found)) return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
                if (found != null) break;
            }
            if (found != null) s_types[name] = found;
            return found;
        }

        /// <summary>Marks obj (a GameObject with its children, or a component); removed at the end of the frame.</summary>
        internal static void Destroy(Object obj)
        {
            if (!Object.Alive(obj) || obj.m_marked || obj is Transform) return;
            if (obj is GameObject go) MarkTree(go);
            else obj.m_marked = true;
            s_toDestroy.Add(obj);
        }

        static void MarkTree(GameObject go)
        {
            go.m_marked = true;
            foreach (Component c in go.m_comps) c.m_marked = true;
            foreach (Transform child in go.transform.m_children) MarkTree(child.m_go);
        }

        static void KillTree(GameObject go)
        {
            go.m_dead = true;
            foreach (Component c in go.m_comps) c.m_dead = true;
            foreach (Transform child in go.transform.m_children) KillTree(child.m_go);
        }

        static void RemoveDestroyed()
        {
            if (s_toDestroy.Count == 0) return;
            Object[] list = s_toDestroy.ToArray();
            s_toDestroy.Clear();
            foreach (Object o in list)
            {
                if (o.m_dead) continue;
                if (o is GameObject go)
                {
                    Transform p = go.transform.m_parent;
                    if ((object)p != null) p.m_children.Remove(go.transform);
                    KillTree(go);
                }
                else if (o is Component c)
                {
                    c.m_dead = true;
                    c.m_go.m_comps.Remove(c);
                }
                else o.m_dead = true;
            }
            s_scene.RemoveAll(g => g.m_dead);
            s_templates.RemoveAll(g => g.m_dead);
        }

        static void DropAll()
        {
            foreach (GameObject go in s_scene) KillTree(go);
            foreach (GameObject go in s_templates) KillTree(go);
            s_scene.Clear();
            s_templates.Clear();
            s_deferred.Clear();
            s_toDestroy.Clear();
            s_routines.Clear();
            Physics.Reset();
        }

        // ---- messages ----

        static bool Live(GameObject go) => !go.m_dead && !go.m_marked && !go.m_template && go.activeInHierarchy;

        static bool Runs(MonoBehaviour mb) => !mb.m_dead && !mb.m_marked && mb.enabled && Live(mb.m_go);

        static List<MonoBehaviour> Scripts()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in s_scene)
            {
                if (go.m_dead || go.m_marked) continue;
                foreach (Component c in go.m_comps)
                    if (c is MonoBehaviour mb) list.Add(mb);
            }
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Scripts())
                if (mb.m_started && Runs(mb)) Call(mb, message, null);
        }

        /// <summary>The message to every script on go (enabled or not), as Unity's physics and mouse messages.</summary>
        internal static void SendMessage(GameObject go, string message, object arg)
        {
            foreach (Component c in go.m_comps.ToArray())
                if (c is MonoBehaviour mb && !mb.m_dead) Call(mb, message, arg);
        }

        // A message method by name, declared by the script's class or a base class below MonoBehaviour;
        // with an argument (OnTrigger*/OnCollision*) a method with one parameter or none will do.
        static KeyValuePair<MethodInfo, int> FindMessage(Type type, string name, bool withArg)
        {
            if (s_messages.TryGetValue((type, name), out var found)) return found;
            MethodInfo best = null;
            int count = 0;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsAbstract || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n > (withArg ? 1 : 0) || (best != null && n <= count)) continue;
                    best = m;
                    count = n;
                }
                if (best != null) break;
            }
            found = new KeyValuePair<MethodInfo, int>(best, count);
            s_messages[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a message by reflection; an exception is printed and the frame goes on.</summary>
        static void Call(MonoBehaviour mb, string message, object arg)
        {
            var m = FindMessage(mb.GetType(), message, message.StartsWith("OnTrigger", StringComparison.Ordinal) || message.StartsWith("OnCollision", StringComparison.Ordinal));
            if (m.Key == null) return;
            try
            {
                object result = m.Key.Invoke(mb, m.Value == 0 ? null : new object[] { arg });
                // Any message that returns an IEnumerator is started as a coroutine here, Awake
                // and Update included; Unity starts such a return as a coroutine only for certain
                // messages, such as Start and the collision messages.
                if (result is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (Exception ex) { Report(ex); }
        }

        static void Report(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            Console.WriteLine(ex.GetType().Name + ": " + ex.Message);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body, handle = new Coroutine() };
            if (body == null) { r.handle.m_done = true; return r.handle; }
            s_routines.Add(r);
            Advance(r);
            return r.handle;
        }

        static void Advance(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception ex) { Report(ex); more = false; }
            r.frame = s_frame;
            r.until = -1;
            r.wait = null;
            if (!more) { Finish(r); return; }
            object y = r.body.Current;
            if (y is WaitForSeconds w) r.until = Time.s_time + w.m_seconds;
            else if (y is Coroutine c) r.wait = c;
            else if (y is IEnumerator e) r.wait = StartCoroutine(r.owner, e);
        }

        static void Finish(Routine r)
        {
            r.done = true;
            r.handle.m_done = true;
        }

        static void RunCoroutines()
        {
            foreach (Routine r in s_routines.ToArray())
            {
                if (r.done) continue;
                MonoBehaviour o = r.owner;
                if (o.m_dead || o.m_marked || o.m_go.m_dead || o.m_go.m_marked || !o.m_go.activeInHierarchy) { Finish(r); continue; }
                if (r.frame >= s_frame) continue;
                if (r.wait != null && !r.wait.m_done) continue;
                if (r.until >= 0 && Time.s_time + 1e-4 < r.until) continue;
                Advance(r);
            }
            s_routines.RemoveAll(r => r.done);
        }
    }
}
