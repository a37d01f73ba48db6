// Stand-in for Unity's physics (Unity is not here): colliders as world boxes, raycasts, trigger/collision messages, hanging joints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.m_parent)
                    if (t.m_go.GetComponent(typeof(Rigidbody)) is Rigidbody rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        /// <summary>The axis-aligned world box around the 8 transformed corners (center +- the rotated half size).</summary>
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            // Only position and rotation shape the box: size is not multiplied by any transform
            // scale, and the result is an axis-aligned box that grows with rotation. Unity scales
            // the collider and tests it as an oriented box.
            transform.World(out Vector3 p, out Quaternion r);
            Vector3 mid = p + r * center, h = size * 0.5f;
            Vector3 ax = r * new Vector3(1, 0, 0), ay = r * new Vector3(0, 1, 0), az = r * new Vector3(0, 0, 1);
            var e = new Vector3(
                Math.Abs(ax.x * h.x) + Math.Abs(ay.x * h.y) + Math.Abs(az.x * h.z),
                Math.Abs(ax.y * h.x) + Math.Abs(ay.y * h.y) + Math.Abs(az.y * h.z),
                Math.Abs(ax.z * h.x) + Math.Abs(ay.z * h.y) + Math.Abs(az.z * h.z));
            min = mid - e;
            max = mid + e;
        }
    }

    /// <summary>Holds its values; forces and torques move nothing.</summary>
    public class Rigidbody : Component
    {
        /// <summary>
        /// Nothing in the physics step moves a body by velocity, angularVelocity or gravity,
        /// whereas Unity integrates them for non-kinematic bodies.
        /// </summary>
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 centerOfMass { get; set; }
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public bool freezeRotation { get; set; }

        public void AddForceAtPosition(Vector3 force, Vector3 position) { }
        public void AddRelativeForce(float x, float y, float z) { }
        public void AddRelativeTorque(float x, float y, float z) { }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Transform transform { get; internal set; }
    }

    public class Collision
    {
        /// <summary>The object hit: its rigidbody's transform, else its collider's.</summary>
        public Transform transform { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Joint : Component
    {
        public Vector3 axis { get; set; } = new Vector3(1, 0, 0);
        public Rigidbody connectedBody { get; set; }
    }

    /// <summary>The physics step hangs this joint's body straight below connectedBody at linearLimit.limit.</summary>
    public class ConfigurableJoint : Joint
    {
        /// <summary>
        /// The six motion settings and zDrive are only stored; the step reads nothing of the joint
        /// but connectedBody and linearLimit.limit.
        /// </summary>
        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
        public SoftJointLimit linearLimit { get; set; }
        public JointDrive zDrive { get; set; }
    }

    public enum ConfigurableJointMotion { Locked, Limited, Free }

    public enum JointDriveMode { None, Position, Velocity, PositionAndVelocity }

    public struct JointDrive
    {
        public JointDriveMode mode { get; set; }
        public float positionSpring { get; set; }
        public float positionDamper { get; set; }
    }

    public struct SoftJointLimit
    {
        public float limit { get; set; }
        public float spring { get; set; }
        public float damper { get; set; }
        public float bounciness { get; set; }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2); // every layer but "Ignore Raycast"

        sealed class Box
        {
            public BoxCollider collider;
            public Rigidbody body;
            public Vector3 min, max;
        }

        sealed class Pair
        {
            public Box a, b;
            public bool trigger;
        }

        static List<Pair> s_pairs = new List<Pair>();
        static HashSet<(int, int, bool)> s_keys = new HashSet<(int, int, bool)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) =>
            Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) =>
            Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);

        /// <summary>The nearest non-trigger box that the ray enters within distance, on a layer in layerMask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            if (d.x == 0 && d.y == 0 && d.z == 0) return false;
            Box best = null;
            float bestT = distance;
            // Each box collider is tested by its axis-aligned bounds, so a rotated box is hit
            // anywhere within those bounds, including corners that Unity's raycast would miss.
            foreach (Box box in Boxes(c => !c.isTrigger && (layerMask & (1 << c.m_go.layer)) != 0, false))
            {
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (d[i] == 0)
                    {
                        if (origin[i] < box.min[i] || origin[i] > box.max[i]) miss = true;
                        continue;
                    }
                    float t1 = (box.min[i] - origin[i]) / d[i], t2 = (box.max[i] - origin[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                // a ray starting inside a box does not hit it, as in Unity
                if (miss || enter > exit || enter < 0 || enter > bestT) continue;
                best = box;
                bestT = enter;
            }
            if (best == null) return false;
            hitInfo.point = origin + d * bestT;
            hitInfo.distance = bestT;
            Rigidbody body = best.collider.attachedRigidbody;
            hitInfo.transform = body != null ? body.transform : best.collider.transform;
            return true;
        }

        static bool Live(Collider c) =>
            !c.m_dead && !c.m_marked && !c.m_go.m_dead && !c.m_go.m_marked && !c.m_go.m_template && c.m_go.activeInHierarchy;

        // Destroy takes effect at the end of the frame: the step's other messages still reach a marked object, as in Unity.
        static bool Kept(Collider c) => !c.m_dead && !c.m_go.m_dead;

        static List<Box> Boxes(Func<BoxCollider, bool> wanted, bool withBody)
        {
            var list = new List<Box>();
            foreach (GameObject go in Engine.s_scene)
            {
                if (go.m_dead || go.m_marked || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_comps)
                {
                    if (!(c is BoxCollider bc) || bc.m_marked || bc.m_dead || (wanted != null && !wanted(bc))) continue;
                    var box = new Box { collider = bc, body = withBody ? bc.attachedRigidbody : null };
                    bc.Bounds(out box.min, out box.max);
                    list.Add(box);
                }
            }
            return list;
        }

        internal static void Reset()
        {
            s_pairs = new List<Pair>();
            s_keys = new HashSet<(int, int, bool)>();
        }

        /// <summary>Joints, then trigger/collision messages for the boxes that start, go on or stop overlapping.</summary>
        internal static void Step()
        {
            foreach (GameObject go in Engine.s_scene.ToArray())
            {
                if (go.m_dead || go.m_marked || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_comps)
                    if (c is ConfigurableJoint j && !j.m_marked && Object.Alive(j.connectedBody))
                        go.transform.position = j.connectedBody.transform.position - new Vector3(0, j.linearLimit.limit, 0);
            }

            // Overlapping pairs are formed whether or not either side has a Rigidbody, so two
            // boxes without one also exchange collision messages. Unity sends these only when at
            // least one side has a rigidbody.
            List<Box> boxes = Boxes(null, true);
            boxes.Sort((p, q) => p.min.x != q.min.x ? p.min.x.CompareTo(q.min.x) : p.collider.m_id.CompareTo(q.collider.m_id));
            var pairs = new List<Pair>();
            for (int i = 0; i < boxes.Count; i++)
            {
                Box a = boxes[i];
                for (int k = i + 1; k < boxes.Count && boxes[k].min.x < a.max.x; k++)
                {
                    Box b = boxes[k];
                    if (a.collider.isTrigger && b.collider.isTrigger) continue;
                    if (ReferenceEquals(a.collider.m_go, b.collider.m_go)) continue;
                    if (a.body != null && ReferenceEquals(a.body, b.body)) continue; // parts of one body do not touch
                    if (!(a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z)) continue;
                    pairs.Add(a.collider.m_id < b.collider.m_id
                        ? new Pair { a = a, b = b, trigger = a.collider.isTrigger || b.collider.isTrigger }
                        : new Pair { a = b, b = a, trigger = a.collider.isTrigger || b.collider.isTrigger });
                }
            }
            pairs.Sort((p, q) => p.a.collider.m_id != q.a.collider.m_id
                ? p.a.collider.m_id.CompareTo(q.a.collider.m_id) : p.b.collider.m_id.CompareTo(q.b.collider.m_id));

            List<Pair> old = s_pairs;
            HashSet<(int, int, bool)> oldKeys = s_keys;
            s_pairs = pairs;
            s_keys = new HashSet<(int, int, bool)>();
            foreach (Pair p in pairs) s_keys.Add(Key(p));

            foreach (Pair p in pairs)
            {
                if (!Kept(p.a.collider) || !Kept(p.b.collider)) continue;
                if (oldKeys.Contains(Key(p)))
                {
                    // Collision pairs that keep overlapping send nothing, while Unity also sends
                    // OnCollisionStay each step while they touch.
                    if (p.trigger) Send(p, "OnTriggerStay");
                }
                else Send(p, p.trigger ? "OnTriggerEnter" : "OnCollisionEnter");
            }
            foreach (Pair p in old)
            {
                if (s_keys.Contains(Key(p)) || !Live(p.a.collider) || !Live(p.b.collider)) continue; // the destroyed and the deactivated send nothing
                p.a.collider.Bounds(out p.a.min, out p.a.max);
                p.b.collider.Bounds(out p.b.min, out p.b.max);
                p.a.body = p.a.collider.attachedRigidbody;
                p.b.body = p.b.collider.attachedRigidbody;
                Send(p, p.trigger ? "OnTriggerExit" : "OnCollisionExit");
            }
        }

        static (int, int, bool) Key(Pair p) => (p.a.collider.m_id, p.b.collider.m_id, p.trigger);

        static void Send(Pair p, string message)
        {
            SendSide(p.a, p.b, message, p.trigger);
            if (Kept(p.a.collider) && Kept(p.b.collider)) SendSide(p.b, p.a, message, p.trigger);
        }

        // To the scripts of self's object and, if elsewhere, of its rigidbody's object: the other side's collider or collision.
        static void SendSide(Box self, Box other, string message, bool trigger)
        {
            object arg = trigger ? (object)other.collider : MakeCollision(self, other);
            GameObject go = self.collider.m_go;
            Engine.SendMessage(go, message, arg);
            if (self.body != null && self.body.m_go != go && !self.body.m_dead) Engine.SendMessage(self.body.m_go, message, arg);
        }

        static Collision MakeCollision(Box self, Box other)
        {
            Vector3 lo = new Vector3(Math.Max(self.min.x, other.min.x), Math.Max(self.min.y, other.min.y), Math.Max(self.min.z, other.min.z));
            Vector3 hi = new Vector3(Math.Min(self.max.x, other.max.x), Math.Min(self.max.y, other.max.y), Math.Min(self.max.z, other.max.z));
            // normal along the axis of least overlap, pointing from the other box towards this one
            Vector3 depth = hi - lo, normal = new Vector3();
            int axis = depth.x <= depth.y && depth.x <= depth.z ? 0 : depth.y <= depth.z ? 1 : 2;
            normal[axis] = (self.min[axis] + self.max[axis]) >= (other.min[axis] + other.max[axis]) ? 1 : -1;
            var contact = new ContactPoint
            {
                point = (lo + hi) * 0.5f,
                normal = normal,
                thisCollider = self.collider,
                otherCollider = other.collider,
            };
            // Carries one contact at the center of the boxes' overlap, unlike Unity, which reports
            // the actual contact points.
            return new Collision
            {
                transform = other.body != null ? other.body.transform : other.collider.transform,
                contacts = new[] { contact },
            };
        }
    }
}
