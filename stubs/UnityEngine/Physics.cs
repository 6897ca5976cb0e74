// Stand-in for Unity's 2D physics, not a physics engine: bodies integrate gravity, forces and
// velocity; axis-aligned boxes that meet raise the collision and trigger messages; only a solid
// collider without a body (floor, walls) pushes a body back out.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
    }

    /// <summary>
    /// Only None and FreezeAll exist here; Unity's enum also has the flags FreezePositionX,
    /// FreezePositionY and FreezeRotation, which FreezeAll combines.
    /// </summary>
    public enum RigidbodyConstraints2D
    {
        None = 0, FreezeAll = 7,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float rotation;
        public float mass = 1;
        public float gravityScale = 1;
        public PhysicsMaterial2D sharedMaterial;
        public RigidbodyConstraints2D constraints;
        internal Vector2 Force;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        // Applied as force / mass over the next step.
        public void AddForce(Vector2 force)
        {
            Force += force;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public bool IsTouchingLayers(int layerMask)
        {
            return Physics2D.Contacts.Any(p => (p.Item1 == this && (layerMask & 1 << p.Item2.gameObject.layer) != 0)
                || (p.Item2 == this && (layerMask & 1 << p.Item1.gameObject.layer) != 0));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal Vector2 Half
        {
            get { return size * transform.localScale * 0.5f; }
        }
    }

    /// <summary>
    /// Only gameObject is filled in this stub; Unity's Collision2D also carries the colliders,
    /// rigidbodies, contact points and relative velocity.
    /// </summary>
    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct LayerMask
    {
        /// <summary>
        /// The layer names of the project's settings, which the host declares.
        /// </summary>
        public static readonly string[] Names = new string[32];
        public int value;

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(Names, layerName);
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static readonly HashSet<(int, int)> Ignored = new HashSet<(int, int)>();
        internal static List<(BoxCollider2D, BoxCollider2D)> Contacts = new List<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>
        /// Unity's version takes a third argument that can turn ignoring back off; here a pair,
        /// once added, stays ignored.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            Ignored.Add((layer1, layer2));
            Ignored.Add((layer2, layer1));
        }

        /// <summary>
        /// Unity also sends OnCollisionStay2D and OnTriggerStay2D on each step while a contact
        /// lasts; this step raises only the Enter and Exit messages.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (body.constraints == RigidbodyConstraints2D.FreezeAll)
                    body.velocity = new Vector2(0, 0);
                else
                {
                    body.velocity += (body.Force / body.mass + gravity * body.gravityScale) * dt;
                    body.position += body.velocity * dt;
                }
                body.Force = new Vector2(0, 0);
            }

            BoxCollider2D[] boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled).ToArray();
            Rigidbody2D[] bodies = boxes.Select(b => b.GetComponentInParent<Rigidbody2D>()).ToArray();
            List<(BoxCollider2D, BoxCollider2D)> touching = new List<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    Rigidbody2D bodyA = bodies[i], bodyB = bodies[j];
                    // Two static colliders, or two parts of one body, never meet.
                    if (bodyA == bodyB || Ignored.Contains((a.gameObject.layer, b.gameObject.layer)))
                        continue;
                    Vector2 gap = a.transform.position - b.transform.position;
                    Vector2 overlap = a.Half + b.Half - new Vector2(Math.Abs(gap.x), Math.Abs(gap.y));
                    if (overlap.x < -1e-4f || overlap.y < -1e-4f)
                        continue;
                    touching.Add((a, b));
                    if (!a.isTrigger && !b.isTrigger && bodyA == null)
                        PushOut(bodyB, gap * -1, overlap);
                    else if (!a.isTrigger && !b.isTrigger && bodyB == null)
                        PushOut(bodyA, gap, overlap);
                }
            }

            List<(BoxCollider2D, BoxCollider2D)> before = Contacts;
            Contacts = touching;
            // A destroyed collider raises no exit.
            foreach ((BoxCollider2D, BoxCollider2D) pair in before.Except(touching).Where(p => p.Item1 != null && p.Item2 != null))
                Raise(pair.Item1, pair.Item2, "Exit2D");
            foreach ((BoxCollider2D, BoxCollider2D) pair in touching.Except(before))
                Raise(pair.Item1, pair.Item2, "Enter2D");
        }

        // Moves the body out along the shorter overlap; its speed into the wall turns back times
        // its material's bounciness.
        static void PushOut(Rigidbody2D body, Vector2 away, Vector2 overlap)
        {
            // The material's friction is never read here, whereas Unity applies it along the
            // contact.
            float bounce = body.sharedMaterial == null ? 0 : body.sharedMaterial.bounciness;
            Vector2 v = body.velocity;
            if (overlap.x < overlap.y)
            {
                body.position += new Vector2(Math.Sign(away.x) * Math.Max(overlap.x, 0), 0);
                if (v.x * away.x < 0)
                    v.x = -v.x * bounce;
            }
            else
            {
                body.position += new Vector2(0, Math.Sign(away.y) * Math.Max(overlap.y, 0));
                if (v.y * away.y < 0)
                    v.y = -v.y * bounce;
            }
            body.velocity = v;
        }

        static void Raise(BoxCollider2D a, BoxCollider2D b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Host.Send(a.gameObject, "OnTrigger" + phase, b);
                Host.Send(b.gameObject, "OnTrigger" + phase, a);
            }
            else
            {
                Host.Send(a.gameObject, "OnCollision" + phase, new Collision2D { gameObject = b.gameObject });
                Host.Send(b.gameObject, "OnCollision" + phase, new Collision2D { gameObject = a.gameObject });
            }
        }
    }
}
