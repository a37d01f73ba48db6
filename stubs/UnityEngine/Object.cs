// Stand-in for UnityEngine.Object (Unity is not here): name, instance id, Destroy, FindObjectOfType, Instantiate, Unity's null semantics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_id = ++s_nextId;
        internal string m_name = "";
        internal bool m_marked; // Destroy was called: removed at the end of the frame
        internal bool m_dead;   // removed: compares equal to null from now on

        public string name
        {
            get { var c = this as Component; return c != null && c.m_go != null ? c.m_go.m_name : m_name; }
            set { var c = this as Component; if (c != null && c.m_go != null) c.m_go.m_name = value; else m_name = value; }
        }

        public int GetInstanceID() => m_id;

        internal static void ResetIds() { s_nextId = 0; }

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_dead;

        public static bool operator ==(Object x, Object y)
        {
            bool xa = Alive(x), ya = Alive(y);
            if (!xa || !ya) return !xa && !ya;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => Alive(exists);

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }

        public override int GetHashCode() => m_id;

        public override string ToString() => m_dead ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        /// <summary>
        /// Also returns inactive or template objects and the components on them, whereas Unity's
        /// FindObjectOfType returns only active objects.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.s_scene)
            {
                if (go.m_dead) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (Component c in go.m_comps)
                    if (!c.m_dead && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        /// <summary>Clones a GameObject (or a component's GameObject) with its children and components; returns the
        /// clone of what was passed. The clone is a scene object placed at position/rotation and awakes at once.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_go;
            if (src == null)
            {
                // MemberwiseClone gives a shallow copy, so reference fields of the copy point at
                // the same objects as the original's, while Unity copies the object's data into a
                // new one.
                var copy = (Object)original.MemberwiseClone();
                copy.m_id = ++s_nextId;
                copy.m_marked = false;
                copy.m_name = original.m_name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(src, null, map, pairs);
            root.m_name = src.m_name + "(Clone)";
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            foreach (var p in pairs)
                if (p.Value is MonoBehaviour mb) Engine.Awaken(mb);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.m_name);
            go.active = src.active;
            go.layer = src.layer;
            Transform st = src.transform, t = go.transform;
            map[src] = go;
            map[st] = t;
            if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
            t.m_localPosition = st.m_localPosition;
            t.m_localRotation = st.m_localRotation;
            foreach (Component c in src.m_comps.ToArray())
            {
                if (c is Transform || c.m_dead) continue;
                Component n = Engine.CreateComponent(go, c.GetType());
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in st.m_children.ToArray())
                if (!child.m_dead) CloneTree(child.m_go, t, map, pairs);
            return go;
        }

        static bool IsEngineBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        // Public fields (and every field of the stand-in's own component types) whose type Unity would serialize.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // Private fields of script classes are never copied, even when marked
                    // SerializeField, which Unity does copy on Instantiate. Only private fields of
                    // this assembly's own types are copied.
                    if (!f.IsPublic && t.Assembly != engine) continue;
                    if (TryCopy(f.FieldType, f.GetValue(from), map, 0, out object v)) f.SetValue(to, v);
                }
            }
        }

        static bool TryCopy(Type declared, object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (declared.IsValueType || declared == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(declared))
            {
                if (value is Object o && map.TryGetValue(o, out Object m)) result = m;
                return true;
            }
            if (depth > 8) return false;
            if (declared.IsArray && declared.GetArrayRank() == 1)
            {
                // A null array stays null in the clone, and so do null lists and plain
                // serializable objects below. Unity's serializer gives an empty array or list, or
                // a new instance of such a class.
                if (value == null) return true;
                Type et = declared.GetElementType();
                var a = (System.Array)value;
                var b = System.Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                    if (TryCopy(et, a.GetValue(i), map, depth + 1, out object e)) b.SetValue(e, i);
                result = b;
                return true;
            }
            if (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (value == null) return true;
                Type et = declared.GetGenericArguments()[0];
                var l = (IList)Activator.CreateInstance(declared);
                foreach (object item in (IList)value)
                    l.Add(TryCopy(et, item, map, depth + 1, out object e) ? e : null);
                result = l;
                return true;
            }
            if (Engine.IsPlainSerializable(declared))
            {
                if (value == null) return true;
                object n = Activator.CreateInstance(declared);
                foreach (FieldInfo f in declared.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (TryCopy(f.FieldType, f.GetValue(value), map, depth + 1, out object v)) f.SetValue(n, v);
                }
                result = n;
                return true;
            }
            return false; // not serialized by Unity: the clone keeps what its constructor gave
        }

        internal static string Show(object message)
        {
            if (message == null) return "Null";
            return Convert.ToString(message, CultureInfo.InvariantCulture);
        }
    }
}
