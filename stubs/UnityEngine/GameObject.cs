// Stand-in for UnityEngine.GameObject (Unity is not here): components, the active flag, layer, Find by name or path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_comps = new List<Component>();
        internal bool m_template;
        readonly Transform m_transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            m_name = name;
            m_transform = new Transform();
            m_transform.m_go = this;
            m_comps.Add(m_transform);
            Engine.Register(this);
        }

        public Transform transform => m_transform;

        /// <summary>Unity 3: this object's own flag (a child of an inactive object is not updated either).</summary>
        public bool active { get; set; } = true;

        public int layer { get; set; }

        public Camera camera => GetComponent(typeof(Camera)) as Camera;

        public Rigidbody rigidbody => GetComponent(typeof(Rigidbody)) as Rigidbody;

        internal bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_go.active) return false;
                return true;
            }
        }

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public Component AddComponent(string className)
        {
            Type t = Engine.FindComponentType(className);
            if (t == null)
            {
                Console.WriteLine("AddComponent: no component class named '" + className + "'");
                return null;
            }
            return Engine.AddComponent(this, t);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_comps)
                if (!c.m_dead && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_comps)
                if (!c.m_dead && NameMatches(c.GetType(), type)) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (Component c in m_comps)
                if (!c.m_dead && type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        /// <summary>
        /// Components on inactive child objects are included here, while Unity's
        /// GetComponentsInChildren leaves them out unless asked to include inactive ones.
        /// </summary>
        public Component[] GetComponentsInChildren(Type type)
        {
            var list = new List<Component>();
            Collect(m_transform, type, list, false);
            return list.ToArray();
        }

        internal static void Collect(Transform t, Type type, List<Component> list, bool firstOnly)
        {
            foreach (Component c in t.m_go.m_comps)
            {
                if (c.m_dead || !type.IsInstanceOfType(c)) continue;
                list.Add(c);
                if (firstOnly) return;
            }
            foreach (Transform child in t.m_children)
            {
                Collect(child, type, list, firstOnly);
                if (firstOnly && list.Count > 0) return;
            }
        }

        static bool NameMatches(Type t, string name)
        {
            for (; t != null && t != typeof(Component); t = t.BaseType)
                if (t.Name == name) return true;
            return false;
        }

        /// <summary>A scene object by name; "a/b" is a path (b a child of a); a leading "/" means a root object.</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = (rooted ? name.Substring(1) : name).Split('/');
            // Inactive objects are found too, since only dead and template objects are skipped,
            // whereas Unity's GameObject.Find returns only active objects.
            foreach (GameObject go in Engine.s_scene)
            {
                if (go.m_dead || go.m_template) continue;
                Transform t = go.m_transform;
                bool match = true;
                for (int i = parts.Length - 1; i >= 0 && match; i--)
                {
                    if (t == null || t.m_go.m_name != parts[i]) match = false;
                    else t = t.m_parent;
                }
                if (match && (!rooted || t == null)) return go;
            }
            return null;
        }
    }
}
