// Stand-in for Unity's 2D physics (Rigidbody2D, BoxCollider2D, Physics2D): a plain fixed step with
// axis-aligned boxes, perfect bounces, OnCollisionEnter2D / OnTriggerEnter2D messages and raycasts.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public class Collider2D : Behaviour
    {
        [field: SerializeField] public bool isTrigger { get; set; }
        /// <summary>
        /// Read-only here, so every collider's offset stays zero; Unity's Collider2D.offset can be
        /// set.
        /// </summary>
        public Vector2 offset { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        [field: SerializeField] public Vector2 size { get; set; } = new Vector2(1f, 1f);

        // World box: rotation is ignored, so the box stays axis-aligned.
        internal void GetBox(out Vector2 centre, out Vector2 half)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 position = transform.position;
            Vector2 off = offset;
            Vector2 s = size;
            centre = new Vector2(position.x + off.x * scale.x, position.y + off.y * scale.y);
            half = new Vector2(s.x * Math.Abs(scale.x) * 0.5f, s.y * Math.Abs(scale.y) * 0.5f);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        [field: SerializeField] public float gravityScale { get; set; } = 1f;
        /// <summary>
        /// Fixed at 1 with no setter, unlike Unity's Rigidbody2D.mass, which can be set.
        /// </summary>
        public float mass { get; } = 1f;

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
            Vector2 force = transform.rotation * new Vector3(relativeForce.x, relativeForce.y, 0f);
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
            }
            else
            {
                velocity += force / mass * Time.fixedDeltaTime;
            }
        }
    }

    /// <summary>
    /// Carries only the other object's gameObject and transform; Unity's Collision2D also gives the
    /// colliders, the contact points and the relative velocity.
    /// </summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            gameObject = other.gameObject;
            transform = other.transform;
        }

        public GameObject gameObject { get; }
        public Transform transform { get; }
    }

    public struct Ray2D
    {
        private Vector2 _direction;

        public Ray2D(Vector2 origin, Vector2 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector2 origin { get; set; }

        public Vector2 direction
        {
            get { return _direction; }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
    }

    public static class Physics2D
    {
        // Longest move of a body between two overlap tests; thinner than the thinnest box (0.1).
        private const float MaxSubstep = 0.04f;
        /// <summary>
        /// Fixed here, unlike Unity, where Physics2D.gravity can be read and set.
        /// </summary>
        private static readonly Vector2 Gravity = new Vector2(0f, -9.81f);

        private static HashSet<Pair> _contacts = new HashSet<Pair>();
        private static HashSet<Pair> _overlaps = new HashSet<Pair>();

        /// <summary>
        /// Only BoxCollider2D is tested, and the default mask of -1 takes every layer, whereas
        /// Unity's default is Physics2D.DefaultRaycastLayers, which leaves out the Ignore Raycast
        /// layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            RaycastHit2D best = default;
            Vector2 dir = direction.normalized;
            if (dir.x == 0f && dir.y == 0f)
            {
                return best;
            }
            float bestDistance = float.PositiveInfinity;
            foreach (BoxCollider2D box in Engine.Active<BoxCollider2D>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                box.GetBox(out Vector2 centre, out Vector2 half);
                if (!RayBox(origin, dir, centre, half, out float t, out Vector2 normal))
                {
                    continue;
                }
                if (t > distance || t >= bestDistance)
                {
                    continue;
                }
                bestDistance = t;
                best = new RaycastHit2D
                {
                    collider = box,
                    point = origin + dir * t,
                    normal = normal
                };
            }
            return best;
        }

        // Slab test; an origin inside the box hits at once with the normal facing back along the ray.
        private static bool RayBox(Vector2 origin, Vector2 dir, Vector2 centre, Vector2 half, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = -dir;
            float tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            Vector2 enterNormal = Vector2.zero;

            float[] o = { origin.x, origin.y };
            float[] d = { dir.x, dir.y };
            float[] min = { centre.x - half.x, centre.y - half.y };
            float[] max = { centre.x + half.x, centre.y + half.y };
            for (int axis = 0; axis < 2; axis++)
            {
                if (d[axis] == 0f)
                {
                    if (o[axis] < min[axis] || o[axis] > max[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[axis] - o[axis]) / d[axis];
                float t2 = (max[axis] - o[axis]) / d[axis];
                float near = Math.Min(t1, t2);
                float far = Math.Max(t1, t2);
                if (near > tEnter)
                {
                    tEnter = near;
                    float sign = d[axis] > 0f ? -1f : 1f;
                    enterNormal = axis == 0 ? new Vector2(sign, 0f) : new Vector2(0f, sign);
                }
                tExit = Math.Min(tExit, far);
            }
            if (tEnter > tExit || tExit < 0f)
            {
                return false;
            }
            if (tEnter < 0f)
            {
                return true;
            }
            t = tEnter;
            normal = enterNormal;
            return true;
        }

        internal static void Simulate(float dt)
        {
            var statics = new List<BoxCollider2D>();
            var staticCentres = new List<Vector2>();
            var staticHalves = new List<Vector2>();
            foreach (BoxCollider2D box in Engine.Active<BoxCollider2D>())
            {
                // A box counts as static only when its own GameObject has no Rigidbody2D; Unity
                // also attaches a collider to a Rigidbody2D on a parent.
                if (box.isTrigger || box.gameObject.GetComponent<Rigidbody2D>() != null)
                {
                    continue;
                }
                box.GetBox(out Vector2 centre, out Vector2 half);
                statics.Add(box);
                staticCentres.Add(centre);
                staticHalves.Add(half);
            }

            var contacts = new HashSet<Pair>();
            var entered = new List<Pair>();
            // Each body is pushed only out of the static boxes gathered above, never out of
            // another body, whereas Unity resolves contacts between two dynamic bodies too; only
            // enter messages are sent, with no Stay or Exit.
            foreach (Rigidbody2D body in Engine.Active<Rigidbody2D>())
            {
                body.velocity += Gravity * body.gravityScale * dt;
                BoxCollider2D own = body.GetComponent<BoxCollider2D>();
                bool collides = own != null && own.enabled && !own.isTrigger;

                Vector2 step = body.velocity * dt;
                int count = Math.Max(1, (int)Math.Ceiling(step.magnitude / MaxSubstep));
                float subDt = dt / count;
                for (int i = 0; i < count; i++)
                {
                    Vector3 position = body.transform.position;
                    Vector2 move = body.velocity * subDt;
                    body.transform.position = new Vector3(position.x + move.x, position.y + move.y, position.z);
                    if (!collides)
                    {
                        continue;
                    }
                    own.GetBox(out Vector2 moved, out Vector2 _);
                    Vector2 before = moved - move;
                    for (int k = 0; k < statics.Count; k++)
                    {
                        if (PushOut(body, own, before, staticCentres[k], staticHalves[k]))
                        {
                            var pair = new Pair(own, statics[k]);
                            if (contacts.Add(pair) && !_contacts.Contains(pair))
                            {
                                entered.Add(pair);
                            }
                        }
                    }
                }
            }
            _contacts = contacts;

            foreach (Pair pair in entered)
            {
                Send(pair.A, "OnCollisionEnter2D", new Collision2D(pair.B));
                Send(pair.B, "OnCollisionEnter2D", new Collision2D(pair.A));
            }

            UpdateTriggers();
        }

        // Moves the body out of the box and bounces it. The axis is the one on which the box was
        // entered during this substep (so a ball crossing the seam of two blocks is not pushed
        // sideways), else the axis of least penetration.
        private static bool PushOut(Rigidbody2D body, BoxCollider2D own, Vector2 before, Vector2 otherCentre, Vector2 otherHalf)
        {
            own.GetBox(out Vector2 centre, out Vector2 half);
            float dx = half.x + otherHalf.x - Math.Abs(centre.x - otherCentre.x);
            float dy = half.y + otherHalf.y - Math.Abs(centre.y - otherCentre.y);
            if (dx <= 0f || dy <= 0f)
            {
                return false;
            }
            bool wasInsideX = Math.Abs(before.x - otherCentre.x) < half.x + otherHalf.x;
            bool wasInsideY = Math.Abs(before.y - otherCentre.y) < half.y + otherHalf.y;
            bool pushX = wasInsideX == wasInsideY ? dx < dy : wasInsideY;
            Vector3 position = body.transform.position;
            Vector2 velocity = body.velocity;
            if (pushX)
            {
                float side = centre.x < otherCentre.x ? -1f : 1f;
                position.x += side * dx;
                if (velocity.x * side < 0f)
                {
                    velocity.x = -velocity.x;
                }
            }
            else
            {
                float side = centre.y < otherCentre.y ? -1f : 1f;
                position.y += side * dy;
                if (velocity.y * side < 0f)
                {
                    velocity.y = -velocity.y;
                }
            }
            body.transform.position = position;
            body.velocity = velocity;
            return true;
        }

        private static void UpdateTriggers()
        {
            List<BoxCollider2D> boxes = Engine.Active<BoxCollider2D>();
            var centres = new Vector2[boxes.Count];
            var halves = new Vector2[boxes.Count];
            for (int i = 0; i < boxes.Count; i++)
            {
                boxes[i].GetBox(out centres[i], out halves[i]);
            }

            var overlaps = new HashSet<Pair>();
            var entered = new List<Pair>();
            // A trigger box overlapping any other box raises OnTriggerEnter2D even when neither
            // object has a Rigidbody2D; Unity sends trigger messages only when a Rigidbody2D is
            // involved, and it also sends Stay and Exit, which this stub never does.
            for (int i = 0; i < boxes.Count; i++)
            {
                if (!boxes[i].isTrigger)
                {
                    continue;
                }
                for (int j = 0; j < boxes.Count; j++)
                {
                    if (i == j || boxes[i].gameObject == boxes[j].gameObject)
                    {
                        continue;
                    }
                    if (Math.Abs(centres[i].x - centres[j].x) >= halves[i].x + halves[j].x
                        || Math.Abs(centres[i].y - centres[j].y) >= halves[i].y + halves[j].y)
                    {
                        continue;
                    }
                    var pair = new Pair(boxes[i], boxes[j]);
                    if (overlaps.Add(pair) && !_overlaps.Contains(pair))
                    {
                        entered.Add(pair);
                    }
                }
            }
            _overlaps = overlaps;

            foreach (Pair pair in entered)
            {
                Send(pair.A, "OnTriggerEnter2D", pair.B);
                Send(pair.B, "OnTriggerEnter2D", pair.A);
            }
        }

        private static void Send(Collider2D target, string message, object argument)
        {
            if (target == null || target.gameObject == null || !target.gameObject.activeInHierarchy)
            {
                return;
            }
            target.gameObject.SendMessage(message, argument);
        }

        internal static void Clear()
        {
            _contacts = new HashSet<Pair>();
            _overlaps = new HashSet<Pair>();
        }

        // Unordered pair of colliders, compared by reference.
        private readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider2D A;
            public readonly Collider2D B;

            public Pair(Collider2D a, Collider2D b)
            {
                A = a;
                B = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B))
                    || (ReferenceEquals(A, other.B) && ReferenceEquals(B, other.A));
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(A) ^ RuntimeHelpers.GetHashCode(B);
            }
        }
    }
}
