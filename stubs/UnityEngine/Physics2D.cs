// Stand-in for Unity's 2D physics types (Rigidbody2D, colliders, Collision2D, ContactPoint2D, Physics2D): data holders; AddForce changes velocity at the next fixed step.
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
        internal static readonly List<Rigidbody2D> _forced = new List<Rigidbody2D>();

        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool simulated = true;
        public Vector2 centerOfMass;
        public RigidbodyType2D bodyType;
        public bool freezeRotation;
        [NonSerialized] private Vector2 _force;
        [NonSerialized] private float _torque;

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

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / mass;
                return;
            }
            _force += force;
            if (!_forced.Contains(this))
            {
                _forced.Add(this);
            }
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                angularVelocity += torque / mass;
                return;
            }
            _torque += torque;
            if (!_forced.Contains(this))
            {
                _forced.Add(this);
            }
        }

        internal static void ApplyForces(float dt)
        {
            foreach (var body in _forced)
            {
                if (!body._destroyed && body.simulated && body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.velocity += body._force / body.mass * dt;
                    if (!body.freezeRotation)
                    {
                        body.angularVelocity += body._torque / body.mass * dt * Mathf.Rad2Deg;
                    }
                }
                body._force = Vector2.zero;
                body._torque = 0f;
            }
            _forced.Clear();
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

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
            get { return collider == null ? null : collider.gameObject; }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
    }
}
