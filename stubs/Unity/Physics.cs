// Stand-in for Unity's physics: rigidbodies that move by their velocities (no gravity, no collision
// response), box and sphere colliders, and trigger and collision messages from simple overlap tests.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration
    }

    public class Rigidbody : Component
    {
        // Unity's default cap on angular speed, in radians per second.
        private const float MaxAngularVelocity = 7f;

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool detectCollisions = true;

        public Vector3 position { get { return transform.position; } }
        public Quaternion rotation { get { return transform.rotation; } }

        public void MovePosition(Vector3 position)
        {
            // The transform moves at once in this stub, unlike Unity, which applies MovePosition
            // during the next physics step.
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            // As with MovePosition, the rotation is set at once rather than in the next physics
            // step.
            transform.rotation = rotation;
        }

        // Unit mass: a force changes the velocity by force * fixedDeltaTime. Kinematic bodies ignore forces.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                velocity += force * Time.fixedDeltaTime;
            }
        }

        // Unit inertia.
        public void AddTorque(Vector3 torque)
        {
            if (!isKinematic)
            {
                angularVelocity += torque * Time.fixedDeltaTime;
                if (angularVelocity.magnitude > MaxAngularVelocity)
                {
                    angularVelocity = angularVelocity.normalized * MaxAngularVelocity;
                }
            }
        }

        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                return;
            }

            transform.position = transform.position + velocity * dt;
            float speed = angularVelocity.magnitude;
            if (speed > 0f)
            {
                transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // World-space bounds, ignoring rotation: centre and half extents.
        internal virtual Vector3 HalfExtents(Vector3 worldScale)
        {
            return worldScale * 0.5f;
        }

        internal virtual bool IsSphere { get { return false; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 HalfExtents(Vector3 worldScale)
        {
            return Vector3.Scale(size, worldScale) * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        // A sphere keeps the largest scale axis; x holds the world radius.
        internal override Vector3 HalfExtents(Vector3 worldScale)
        {
            float r = radius * Math.Max(worldScale.x, Math.Max(worldScale.y, worldScale.z));
            return new Vector3(r, r, r);
        }

        internal override bool IsSphere { get { return true; } }
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public Collider collider;
    }

    internal static class PhysicsWorld
    {
        private struct Pair : IEquatable<Pair>
        {
            public Collider A;
            public Collider B;
            public bool IsTrigger;

            public bool Equals(Pair other) { return ReferenceEquals(A, other.A) && ReferenceEquals(B, other.B); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(A) * 31 + RuntimeHelpers.GetHashCode(B); }
        }

        private class Shape
        {
            public Collider Collider;
            public Rigidbody Body;
            public Vector3 Center;
            public Vector3 Half;
        }

        private static HashSet<Pair> _touching = new HashSet<Pair>();

        internal static void FixedStep(float dt)
        {
            foreach (Rigidbody body in EngineHost.ActiveComponents<Rigidbody>())
            {
                body.Step(dt);
            }

            List<Shape> shapes = new List<Shape>();
            Dictionary<Collider, Shape> shapeOf = new Dictionary<Collider, Shape>();
            foreach (Collider collider in EngineHost.ActiveComponents<Collider>())
            {
                Rigidbody body = collider.GetComponentInParent<Rigidbody>();
                if (collider.enabled && (body == null || body.detectCollisions))
                {
                    Shape shape = new Shape();
                    shape.Collider = collider;
                    shape.Body = body;
                    shape.Center = collider.transform.position;
                    shape.Half = collider.HalfExtents(Abs(collider.transform.lossyScale));
                    shapes.Add(shape);
                    shapeOf[collider] = shape;
                }
            }

            HashSet<Pair> touching = new HashSet<Pair>();
            List<Pair> current = new List<Pair>();
            for (int i = 0; i < shapes.Count; i++)
            {
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape a = shapes[i];
                    Shape b = shapes[j];
                    Pair pair = new Pair();
                    pair.A = a.Collider;
                    pair.B = b.Collider;
                    pair.IsTrigger = a.Collider.isTrigger || b.Collider.isTrigger;
                    // Triggers need a body on either side; collisions a non-kinematic one. Colliders of one body never meet.
                    bool reports = pair.IsTrigger
                        ? a.Body != null || b.Body != null
                        : IsDynamic(a.Body) || IsDynamic(b.Body);
                    reports = reports && (a.Body == null || !ReferenceEquals(a.Body, b.Body));
                    if (reports && Overlap(a, b))
                    {
                        touching.Add(pair);
                        current.Add(pair);
                    }
                }
            }

            // Messages go out after every test, so handlers that move or disable things change the next step only.
            // An exit is sent only when both colliders are still there and have moved apart: one that was
            // deactivated, destroyed or disabled while touching leaves without a message.
            HashSet<Pair> before = _touching;
            _touching = touching;
            foreach (Pair pair in before)
            {
                Shape a;
                Shape b;
                if (!touching.Contains(pair) && shapeOf.TryGetValue(pair.A, out a) && shapeOf.TryGetValue(pair.B, out b) && !Overlap(a, b))
                {
                    Send(pair, pair.IsTrigger ? "OnTriggerExit" : "OnCollisionExit");
                }
            }
            foreach (Pair pair in current)
            {
                if (!before.Contains(pair))
                {
                    Send(pair, pair.IsTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
                }
                else if (pair.IsTrigger)
                {
                    Send(pair, "OnTriggerStay");
                }
            }
        }

        private static bool IsDynamic(Rigidbody body)
        {
            return body != null && !body.isKinematic;
        }

        private static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        private static bool Overlap(Shape a, Shape b)
        {
            if (a.Collider.IsSphere && b.Collider.IsSphere)
            {
                float r = a.Half.x + b.Half.x;
                return (a.Center - b.Center).sqrMagnitude <= r * r;
            }
            if (a.Collider.IsSphere || b.Collider.IsSphere)
            {
                Shape sphere = a.Collider.IsSphere ? a : b;
                Shape box = a.Collider.IsSphere ? b : a;
                Vector3 offset = sphere.Center - box.Center;
                Vector3 outside = new Vector3(
                    Math.Max(Math.Abs(offset.x) - box.Half.x, 0f),
                    Math.Max(Math.Abs(offset.y) - box.Half.y, 0f),
                    Math.Max(Math.Abs(offset.z) - box.Half.z, 0f));
                return outside.sqrMagnitude <= sphere.Half.x * sphere.Half.x;
            }
            return Math.Abs(a.Center.x - b.Center.x) <= a.Half.x + b.Half.x
                && Math.Abs(a.Center.y - b.Center.y) <= a.Half.y + b.Half.y
                && Math.Abs(a.Center.z - b.Center.z) <= a.Half.z + b.Half.z;
        }

        // Each side hears about the other; objects that are gone or inactive hear nothing.
        private static void Send(Pair pair, string message)
        {
            bool isCollision = message.StartsWith("OnCollision", StringComparison.Ordinal);
            SendTo(pair.A, pair.B, message, isCollision);
            SendTo(pair.B, pair.A, message, isCollision);
        }

        private static void SendTo(Collider self, Collider other, string message, bool isCollision)
        {
            if (self == null || !self.gameObject.activeInHierarchy)
            {
                return;
            }

            object arg = other;
            if (isCollision)
            {
                Collision collision = new Collision();
                collision.collider = other;
                collision.relativeVelocity = VelocityOf(self) - VelocityOf(other);
                arg = collision;
            }
            EngineHost.SendMessage(self.gameObject, message, arg);
        }

        private static Vector3 VelocityOf(Collider collider)
        {
            Rigidbody body = collider == null ? null : collider.GetComponentInParent<Rigidbody>();
            return body == null ? Vector3.zero : body.velocity;
        }
    }
}
