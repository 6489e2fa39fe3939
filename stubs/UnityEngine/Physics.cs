// Stand-in for the engine's camera and physics: Camera (field of view, rays from its pose,
// Camera.main by the MainCamera tag), Physics.Raycast against enabled colliders, and the
// simplest rigid bodies: velocity from AddForce, moved each fixed step, OnCollisionEnter sent to
// both objects when enabled colliders meet.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                // Unlike Unity, which skips disabled cameras, this stub returns the Camera of the
                // first MainCamera-tagged object that has one, whether it is enabled or not.
                var go = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(g => g.GetComponent<Camera>() != null);
                return go?.GetComponent<Camera>();
            }
        }

        float TanHalf => Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        static float Aspect => (float)Screen.width / Screen.height;

        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
            var dir = Vector3.forward + Vector3.right * (nx * TanHalf * Aspect) + Vector3.up * (ny * TanHalf);
            return new Ray(transform.position, transform.TransformDirection(dir));
        }

        /// <summary>The screen point where the camera sees a world point (z: the distance in front).</summary>
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            // A point behind the camera gets x and y of -1 in this stub, where Unity still
            // projects it, mirrored, with a negative z.
            if (local.z <= 0) return new Vector3(-1, -1, local.z);
            float nx = local.x / local.z / (TanHalf * Aspect), ny = local.y / local.z / TanHalf;
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, local.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();

        internal bool Live => enabled && gameObject.activeInHierarchy && Engine.IsLive(gameObject);

        /// <summary>The world bounds as the corners of a box around the collider.</summary>
        internal virtual (Vector3 min, Vector3 max) Bounds()
        {
            var p = transform.position;
            return (p, p);
        }

        internal virtual bool Raycast(Ray ray, out float distance)
        {
            var (min, max) = Bounds();
            // Starting tmin at 0 makes a ray whose origin is inside the box hit at distance 0,
            // whereas Unity's Physics.Raycast does not report a collider that contains the origin.
            float tmin = 0, tmax = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Mathf.Max(tmin, t1);
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            distance = tmin;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override (Vector3 min, Vector3 max) Bounds()
        {
            // The box stays axis-aligned in world space whatever the rotation, where Unity's
            // BoxCollider turns with its object.
            var c = transform.TransformPoint(center);
            var s = Vector3.Scale(transform.lossyScale, size) / 2;
            s = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            return (c - s, c + s);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        bool kinematic;

        /// <summary>A kinematic body is moved only by its transform: making one kinematic stops it.</summary>
        public bool isKinematic
        {
            get => kinematic;
            set { kinematic = value; if (value) velocity = Vector3.zero; }
        }
        public float mass = 1;
        readonly HashSet<Collider> touching = new HashSet<Collider>();

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        internal void Step()
        {
            if (!isKinematic)
            {
                if (useGravity) velocity += Physics.gravity * Time.fixedDeltaTime;
                transform.position += velocity * Time.fixedDeltaTime;
            }
            var own = GetComponent<Collider>();
            if (own == null || !own.Live) { touching.Clear(); return; }
            var (min, max) = own.Bounds();
            // Bodies that meet are only reported here and never pushed apart, unlike Unity's
            // contact solver.
            foreach (var other in Physics.Colliders().Where(c => c.gameObject != gameObject))
            {
                var (omin, omax) = other.Bounds();
                bool overlap = min.x <= omax.x && max.x >= omin.x && min.y <= omax.y && max.y >= omin.y && min.z <= omax.z && max.z >= omin.z;
                if (!overlap) { touching.Remove(other); continue; }
                if (!touching.Add(other)) continue;
                var v = velocity - (other.attachedRigidbody?.velocity ?? Vector3.zero);
                gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = other.gameObject, collider = other, relativeVelocity = v });
                other.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = gameObject, collider = own, relativeVelocity = v });
            }
        }
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Moves by the whole motion through anything in the way, where Unity's CharacterController
        /// collides and slides.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        internal static IEnumerable<Collider> Colliders()
            => Engine.LiveObjects().SelectMany(g => g.GetComponents<Collider>()).Where(c => c.Live).ToArray();

        internal static void Step()
        {
            foreach (var rb in Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToArray())
                if (!rb.destroyed) rb.Step();
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = default;
            float best = maxDistance;
            foreach (var c in Colliders())
                if (c.Raycast(ray, out var d) && d <= best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            return hit.collider != null;
        }
    }
}
