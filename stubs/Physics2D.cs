// Stand-in for Unity's 2D physics (Unity can't run here): bodies, circle colliders, contact messages, queries and layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        public float gravityScale = 1;
        public bool simulated = true;
        Vector2 force;
        float torque;

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        // A solid disc about its centre.
        public float inertia
        {
            get
            {
                CircleCollider2D circle = GetComponent<CircleCollider2D>();
                return circle ? mass * circle.radius * circle.radius / 2 : mass;
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
            else this.force += force;
        }

        // Torque in newton-metres; angularVelocity is in degrees per second.
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) angularVelocity += torque / inertia * Mathf.Rad2Deg;
            else this.torque += torque;
        }

        internal void Step(float dt)
        {
            // Unlike Unity, no gravity is added here. gravityScale is never read, whereas Unity
            // adds Physics2D.gravity times gravityScale on every step.
            velocity += force / mass * dt;
            angularVelocity += torque / inertia * Mathf.Rad2Deg * dt;
            force = Vector2.zero;
            torque = 0;
            transform.position += (Vector3)(velocity * dt);
            rotation += angularVelocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal Rigidbody2D body => GetComponent<Rigidbody2D>();
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// Unlike Unity's circle collider, this one has no offset, and its radius ignores the
        /// transform's scale.
        /// </summary>
        internal Vector2 centre => transform.position;
    }

    /// <summary>
    /// Unlike Unity's Collision2D, this carries no collider, contacts or relative velocity.
    /// </summary>
    public class Collision2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        // Colliders of bodies that aren't simulated are out of the world.
        static CircleCollider2D[] Colliders(int layerMask) => Object.FindObjectsOfType<CircleCollider2D>()
            .Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && (c.body == null || c.body.simulated)).ToArray();

        /// <summary>
        /// Moves the bodies, then messages the touching pairs that have a body: a trigger once per
        /// entry, a solid pair every step, after pushing the moving side out.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.simulated)) body.Step(Time.deltaTime);
            CircleCollider2D[] all = Colliders(~0);
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            var messages = new List<(GameObject, string, object)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    CircleCollider2D a = all[i], b = all[j];
                    Vector2 apart = b.centre - a.centre;
                    float depth = a.radius + b.radius - apart.magnitude;
                    if ((a.body == null && b.body == null) || depth < 0) continue;
                    // Unlike Unity, a trigger pair gets only OnTriggerEnter2D, never Stay or Exit.
                    // A solid pair gets only OnCollisionStay2D on every step, never Enter or Exit.
                    if (a.isTrigger || b.isTrigger)
                    {
                        now.Add((a, b));
                        if (touching.Contains((a, b))) continue;
                        messages.Add((a.gameObject, "OnTriggerEnter2D", b));
                        messages.Add((b.gameObject, "OnTriggerEnter2D", a));
                        continue;
                    }
                    Vector2 normal = apart.magnitude > 0 ? apart.normalized : new Vector2(0, 1);
                    float share = a.body != null && b.body != null ? depth / 2 : depth;
                    if (a.body != null) PushOut(a.body, normal * -1, share);
                    if (b.body != null) PushOut(b.body, normal, share);
                    messages.Add((a.gameObject, "OnCollisionStay2D", new Collision2D()));
                    messages.Add((b.gameObject, "OnCollisionStay2D", new Collision2D()));
                }
            }
            touching = now;
            foreach (var (target, message, arg) in messages) Engine.SendToObject(target, message, arg);
        }

        static void PushOut(Rigidbody2D body, Vector2 outward, float depth)
        {
            body.transform.position += (Vector3)(outward * depth);
            float inward = Vector2.Dot(body.velocity, outward);
            if (inward < 0) body.velocity -= outward * inward;
        }

        // The nearest collider along the ray; a ray that starts inside one hits it at once.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var nearest = new RaycastHit2D();
            foreach (CircleCollider2D circle in Colliders(layerMask))
            {
                Vector2 toCentre = circle.centre - origin;
                float along = Vector2.Dot(toCentre, dir);
                float off = Vector2.Dot(toCentre, toCentre) - along * along;
                float halfChord = circle.radius * circle.radius - off;
                if (halfChord < 0) continue;
                float exit = along + (float)Math.Sqrt(halfChord);
                float entry = Math.Max(0, along - (float)Math.Sqrt(halfChord));
                if (exit < 0 || entry > distance || (nearest && entry >= nearest.distance)) continue;
                nearest = new RaycastHit2D { collider = circle, distance = entry, point = origin + dir * entry };
            }
            return nearest;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders(layerMask).Where(c => Vector2.Distance(c.centre, point) <= radius + c.radius).ToArray<Collider2D>();
    }

    public struct LayerMask
    {
        // Unity's built-in layers; the host names the game's own, as the project settings would.
        static readonly string[] layers = new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }.Concat(new string[26]).ToArray();

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);

        // Not Unity's: a layer named in the project settings.
        public static void SetLayerName(int layer, string layerName) { layers[layer] = layerName; }
    }
}
