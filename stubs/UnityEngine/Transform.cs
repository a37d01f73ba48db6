// Stand-in for UnityEngine.Transform (Unity is not here): parent/children, world and local pose (no scale), Rotate, Translate, Find.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;

        internal Transform() { }

        /// <summary>Setting the parent keeps the world position and rotation, as Unity does.</summary>
        public Transform parent
        {
            get => m_parent;
            set
            {
                Transform p = Alive(value) ? value : null;
                for (Transform a = p; (object)a != null; a = a.m_parent)
                    if ((object)a == this) return; // would make a loop
                Vector3 pos = position;
                Quaternion rot = rotation;
                if ((object)m_parent != null) m_parent.m_children.Remove(this);
                m_parent = p;
                if ((object)p != null) p.m_children.Add(this);
                position = pos;
                rotation = rot;
            }
        }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }

        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = Unit(value); }

        public Vector3 position
        {
            get { World(out Vector3 p, out _); return p; }
            set => m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get { World(out _, out Quaternion r); return r; }
            set => m_localRotation = Unit((object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value);
        }

        // Unity keeps rotations unit length: a quaternion set with another length is normalized.
        static Quaternion Unit(Quaternion q)
        {
            float n = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n < 1e-6f ? Quaternion.identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        /// <summary>
        /// World combines only the parents' positions and rotations, so TransformPoint,
        /// InverseTransformPoint and the position setter all work without scale; Unity's Transform
        /// also applies each parent's scale, so results here match Unity only where every scale is
        /// one.
        /// </summary>
        internal void World(out Vector3 position, out Quaternion rotation)
        {
            if ((object)m_parent == null) { position = m_localPosition; rotation = m_localRotation; return; }
            m_parent.World(out Vector3 pp, out Quaternion pr);
            position = pr * m_localPosition + pp;
            rotation = pr * m_localRotation;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            get => m_localRotation.eulerAngles;
            set => m_localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);

        public Vector3 TransformPoint(Vector3 position)
        {
            World(out Vector3 p, out Quaternion r);
            return r * position + p;
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            World(out Vector3 p, out Quaternion r);
            return Quaternion.Inverse(r) * (position - p);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        /// <summary>Rotates by Euler angles (degrees) about the object's own axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Quaternion q = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
            float n = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            m_localRotation = n > 1e-6f ? new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n) : Quaternion.identity;
        }

        public void Rotate(Vector3 eulerAngles) => Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z);

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(float x, float y, float z) => position = position + TransformDirection(new Vector3(x, y, z));

        /// <summary>A child by name, or by a path "a/b" going down through the children.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.m_children)
                    if (!c.m_dead && c.m_go.m_name == part) { next = c; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }
    }
}
