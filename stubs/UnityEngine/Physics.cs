// Stand-in for the Unity engine: plain physics (box colliders, trigger overlaps the host begins and
// ends, rigidbodies over a flat floor at y = 0) and a nav mesh agent that walks straight to its
// destination. Not the engine itself: no shapes, collisions between bodies or pathfinding.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// The point of this collider's box, centred on its object, nearest to the given point.
        /// </summary>
        public Vector3 ClosestPointOnBounds(Vector3 point)
        {
            Vector3 centre = transform.position;
            return new Vector3(Mathf.Clamp(point.x, centre.x - size.x / 2, centre.x + size.x / 2),
                Mathf.Clamp(point.y, centre.y - size.y / 2, centre.y + size.y / 2),
                Mathf.Clamp(point.z, centre.z - size.z / 2, centre.z + size.z / 2));
        }
    }

    public enum ForceMode
    {
        Acceleration,
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 velocity;
        Vector3 acceleration;
        internal bool grounded;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            acceleration += force;
        }

        internal void Step()
        {
            velocity += ((useGravity ? Physics.gravity : Vector3.zero) + acceleration) * Time.deltaTime;
            acceleration = Vector3.zero;
            Vector3 next = transform.position + velocity * Time.deltaTime;
            bool wasGrounded = grounded;
            grounded = next.y <= 0.0001f;
            if (grounded)
            {
                next.y = 0;
                velocity.y = Mathf.Clamp(velocity.y, 0, float.MaxValue);
            }
            transform.position = next;
            if (grounded || wasGrounded)
            {
                var collision = new Collision(new ContactPoint { point = next, normal = Vector3.up });
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Engine.Send(behaviour, grounded ? "OnCollisionStay" : "OnCollisionExit", collision);
                }
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        readonly ContactPoint[] contacts;

        internal Collision(params ContactPoint[] contacts)
        {
            this.contacts = contacts;
        }

        public int contactCount => contacts.Length;

        public int GetContacts(ContactPoint[] output)
        {
            int count = System.Math.Min(output.Length, contacts.Length);
            System.Array.Copy(contacts, output, count);
            return count;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }

        /// <summary>
        /// For the host: the two colliders start to overlap. OnTriggerEnter goes to the scripts of
        /// each, with the other, only while both are enabled and active and not ignored.
        /// </summary>
        public static bool BeginOverlap(Collider a, Collider b) => Overlap(a, b, "OnTriggerEnter");

        /// <summary>
        /// For the host: the overlap ends, with OnTriggerExit under the same rules.
        /// </summary>
        public static bool EndOverlap(Collider a, Collider b) => Overlap(a, b, "OnTriggerExit");

        static bool Overlap(Collider a, Collider b, string message)
        {
            if (!a || !b || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy || ignored.Contains((a, b)))
            {
                return false;
            }
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    Engine.Send(behaviour, message, other);
                }
            }
            return true;
        }

        internal static void Simulate()
        {
            List<Component> components = Engine.ActiveObjects().SelectMany(o => o.components).ToList();
            foreach (Rigidbody body in components.OfType<Rigidbody>())
            {
                body.Step();
            }
            foreach (NavMeshAgent agent in components.OfType<NavMeshAgent>().Where(a => a.enabled))
            {
                agent.Step();
            }
        }

        internal static void Reset()
        {
            ignored.Clear();
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        internal Vector3[] corners = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120;
        public float stoppingDistance;
        Vector3? target;

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => target = value;
        }

        /// <summary>
        /// No pathfinding: the path is the straight line to the target.
        /// </summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.corners = new[] { transform.position, targetPosition };
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (path.corners.Length == 0)
            {
                return false;
            }
            destination = path.corners[path.corners.Length - 1];
            return true;
        }

        // Walks on the ground plane toward the destination, turning its way at angularSpeed degrees
        // a second, and stops at stoppingDistance.
        internal void Step()
        {
            Vector3 way = destination - transform.position;
            way.y = 0;
            float distance = way.magnitude;
            if (distance > stoppingDistance)
            {
                transform.position += way.normalized * System.Math.Min(speed * Time.deltaTime, distance - stoppingDistance);
                float angle = Vector3.Angle(transform.forward, way);
                float share = angle > 0 ? angularSpeed * Time.deltaTime / angle : 1;
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(way), share);
            }
        }
    }
}
