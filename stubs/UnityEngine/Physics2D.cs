// Stand-in for Unity's 2D physics (Rigidbody2D, colliders, Collision2D, ContactPoint2D, Physics2D): bodies move by velocity, gravity and forces; axis-aligned boxes overlap, raise OnTrigger*2D, and raise OnCollision*2D with a normal that pushes each body out; no rotation, friction or joints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool simulated = true;
        public Vector2 centerOfMass;
        public RigidbodyType2D bodyType;
        public bool freezeRotation;
        [NonSerialized] internal Vector2 _force;
        [NonSerialized] internal float _torque;

        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public bool fixedAngle
        {
            get { return freezeRotation; }
            set { freezeRotation = value; }
        }

        internal bool IsDynamic
        {
            get { return simulated && bodyType == RigidbodyType2D.Dynamic; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
                return;
            }
            _force += force;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                // An angular impulse is divided by mass here and is not converted to degrees as
                // the Force branch is. Unity divides it by the body's rotational inertia.
                angularVelocity += torque / mass;
                return;
            }
            _torque += torque;
        }

        // One fixed step of motion: forces and gravity change a dynamic body's velocity, the
        // velocity moves any simulated body that is not static.
        internal void Integrate(float dt)
        {
            if (IsDynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + _force / mass) * dt;
                if (!freezeRotation)
                {
                    // Only angularVelocity changes; nothing in this step turns the transform by
                    // it, whereas Unity rotates a body whose rotation is not frozen.
                    angularVelocity += _torque / mass * dt * Mathf.Rad2Deg;
                }
            }
            _force = Vector2.zero;
            _torque = 0f;
            if (simulated && bodyType != RigidbodyType2D.Static)
            {
                transform.position += (Vector3)(velocity * dt);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t._parent)
                {
                    var body = t._gameObject.GetComponent<Rigidbody2D>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        // The world box, scaled with the transform and never rotated, around the given size.
        internal virtual Rect Box()
        {
            return Box(Vector2.zero);
        }

        internal Rect Box(Vector2 size)
        {
            var p = transform.position;
            // Unity turns a box collider with its transform's rotation. Here only position, scale
            // and offset place the box, and Abs keeps a mirrored scale from giving a negative
            // size.
            var s = transform.lossyScale;
            float width = Math.Abs(size.x * s.x), height = Math.Abs(size.y * s.y);
            return new Rect(p.x + offset.x * s.x - width / 2f, p.y + offset.y * s.y - height / 2f, width, height);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Rect Box()
        {
            return Box(size);
        }
    }

    /// <summary>
    /// With no override of Box, a polygon collider gets the zero-size box of Collider2D, so it
    /// never overlaps anything here. Unity tests the polygon's own points.
    /// </summary>
    public sealed class PolygonCollider2D : Collider2D
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
    }

    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public Collider2D otherCollider { get; set; }
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];

        public GameObject gameObject
        {
            // A collider destroyed this frame still names its object, as in Unity's Exit callbacks.
            get { return (object)collider == null ? null : collider.gameObject; }
        }
    }

    public static class Physics2D
    {
        private struct Contact
        {
            public bool Trigger;
            public Vector2 Normal;
            public Vector2 From;
            public Vector2 To;
        }

        public static Vector2 gravity = new Vector2(0f, -9.81f);

        private static readonly HashSet<(int, int)> _ignoredLayers = new HashSet<(int, int)>();
        private static Dictionary<(Collider2D, Collider2D), Contact> _contacts = new Dictionary<(Collider2D, Collider2D), Contact>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore)
            {
                _ignoredLayers.Add(key);
            }
            else
            {
                _ignoredLayers.Remove(key);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return _ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        /// <summary>
        /// One fixed step: moves the bodies, pushes dynamic bodies out of solid boxes, then sends
        /// the Enter, Stay and Exit messages of the contacts found.
        /// </summary>
        internal static void Simulate(float dt)
        {
            var colliders = new List<Collider2D>();
            var bodies = new List<Rigidbody2D>();
            foreach (var go in PlayerLoop.GameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go._components)
                {
                    var collider = c as Collider2D;
                    if (collider != null && collider.enabled && !collider._destroyed)
                    {
                        colliders.Add(collider);
                    }
                    else if (c is Rigidbody2D && !c._destroyed)
                    {
                        bodies.Add((Rigidbody2D)c);
                    }
                }
            }

            var moved = new Dictionary<Rigidbody2D, Vector2>();
            foreach (var body in bodies)
            {
                var before = (Vector2)body.transform.position;
                body.Integrate(dt);
                moved[body] = (Vector2)body.transform.position - before;
            }

            // Bodies are pushed apart first, then out of what does not move, so that none ends the
            // step inside the ground.
            var found = new Dictionary<(Collider2D, Collider2D), Contact>();
            foreach (var betweenBodies in new[] { true, false })
            {
                for (var i = 0; i < colliders.Count; i++)
                {
                    for (var j = i + 1; j < colliders.Count; j++)
                    {
                        Contact contact;
                        if (Touch(colliders[i], colliders[j], betweenBodies, moved, out contact))
                        {
                            found[(colliders[i], colliders[j])] = contact;
                        }
                    }
                }
            }

            var previous = _contacts;
            _contacts = found;
            foreach (var pair in found)
            {
                Notify(pair.Key, pair.Value, previous.ContainsKey(pair.Key) ? "Stay" : "Enter");
            }
            foreach (var pair in previous)
            {
                if (!found.ContainsKey(pair.Key))
                {
                    Notify(pair.Key, pair.Value, "Exit");
                }
            }
        }

        private static bool Touch(Collider2D a, Collider2D b, bool betweenBodies, Dictionary<Rigidbody2D, Vector2> moved, out Contact contact)
        {
            contact = new Contact();
            Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
            bool dynamicA = bodyA != null && bodyA.IsDynamic, dynamicB = bodyB != null && bodyB.IsDynamic;
            if ((bodyA == null && bodyB == null) || bodyA == bodyB || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)
                || betweenBodies != (dynamicA && dynamicB))
            {
                return false;
            }
            Rect boxA = a.Box(), boxB = b.Box();
            float minX = Math.Max(boxA.xMin, boxB.xMin), maxX = Math.Min(boxA.xMax, boxB.xMax);
            float minY = Math.Max(boxA.yMin, boxB.yMin), maxY = Math.Min(boxA.yMax, boxB.yMax);
            float overlapX = maxX - minX, overlapY = maxY - minY;
            if (overlapX <= 0f || overlapY <= 0f)
            {
                return false;
            }
            contact.Trigger = a.isTrigger || b.isTrigger;
            if (contact.Trigger)
            {
                return true;
            }
            if (!dynamicA && !dynamicB)
            {
                return false;
            }

            // The boxes meet on the axis along which they did not overlap before this step's move;
            // when both or neither did, on the axis of the smaller overlap.
            var step = Moved(bodyA, moved) - Moved(bodyB, moved);
            bool wasX = overlapX - Math.Abs(step.x) > 1e-4f, wasY = overlapY - Math.Abs(step.y) > 1e-4f;
            bool alongY = wasX == wasY ? overlapY < overlapX : wasX;
            float dx = boxA.x + boxA.width / 2f - boxB.x - boxB.width / 2f, dy = boxA.y + boxA.height / 2f - boxB.y - boxB.height / 2f;
            var normal = alongY ? new Vector2(0f, dy >= 0f ? 1f : -1f) : new Vector2(dx >= 0f ? 1f : -1f, 0f);
            var depth = alongY ? overlapY : overlapX;

            float shareA = !dynamicB ? 1f : !dynamicA ? 0f : bodyB.mass / (bodyA.mass + bodyB.mass);
            PushOut(bodyA, normal, depth * shareA);
            PushOut(bodyB, -normal, depth * (1f - shareA));

            // The contact edge: its two ends are the contact points.
            contact.Normal = normal;
            contact.From = alongY ? new Vector2(minX, (minY + maxY) / 2f) : new Vector2((minX + maxX) / 2f, minY);
            contact.To = alongY ? new Vector2(maxX, (minY + maxY) / 2f) : new Vector2((minX + maxX) / 2f, maxY);
            return true;
        }

        private static Vector2 Moved(Rigidbody2D body, Dictionary<Rigidbody2D, Vector2> moved)
        {
            Vector2 step;
            return body != null && moved.TryGetValue(body, out step) ? step : Vector2.zero;
        }

        // Moves the body out along the normal and stops the part of its velocity that goes in.
        private static void PushOut(Rigidbody2D body, Vector2 normal, float distance)
        {
            if (distance <= 0f)
            {
                return;
            }
            body.transform.position += (Vector3)(normal * distance);
            if (normal.x * body.velocity.x < 0f)
            {
                body.velocity = new Vector2(0f, body.velocity.y);
            }
            if (normal.y * body.velocity.y < 0f)
            {
                body.velocity = new Vector2(body.velocity.x, 0f);
            }
        }

        private static void Notify((Collider2D, Collider2D) pair, Contact contact, string phase)
        {
            var a = pair.Item1;
            var b = pair.Item2;
            if (contact.Trigger)
            {
                Send(a, "OnTrigger" + phase + "2D", b);
                Send(b, "OnTrigger" + phase + "2D", a);
                return;
            }
            Send(a, "OnCollision" + phase + "2D", Collision(b, a, contact.Normal, contact));
            Send(b, "OnCollision" + phase + "2D", Collision(a, b, -contact.Normal, contact));
        }

        private static Collision2D Collision(Collider2D other, Collider2D own, Vector2 normal, Contact contact)
        {
            return new Collision2D
            {
                collider = other,
                otherCollider = own,
                contacts = new[] { new ContactPoint2D { point = contact.From, normal = normal }, new ContactPoint2D { point = contact.To, normal = normal } }
            };
        }

        // The message goes to the collider's object and, when it is another one, to its body's.
        private static void Send(Collider2D to, string message, object argument)
        {
            if (to._destroyed || !to.gameObject.activeInHierarchy)
            {
                return;
            }
            to.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            var body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject)
            {
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
