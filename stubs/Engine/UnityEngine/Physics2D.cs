// Stand-in for the game engine (Unity): plain 2D physics (gravity, forces, axis-aligned box overlaps and their messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    /// <summary>Integrates gravity x gravityScale, forces and velocity each fixed step; no contact response.</summary>
    public sealed class Rigidbody2D : Component
    {
        private const float _Mass = 1f;
        private static readonly Vector2 _Gravity = new Vector2(0, -9.81f);

        internal float _Rotation;
        [NonSerialized]
        private Vector2 _Force;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool freezeRotation { get; set; }

        /// <summary>Kinematic bodies move by their velocity only (no gravity or forces).</summary>
        public bool isKinematic { get; set; }

        /// <summary>Degrees around z; setting it turns the transform.</summary>
        public float rotation
        {
            get { return _Rotation; }
            set
            {
                _Rotation = value;
                transform.rotation = Quaternion.Euler(0, 0, value);
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
            {
                velocity += force / _Mass;
            }
            else
            {
                _Force += force;
            }
        }

        public void MoveRotation(float angle)
        {
            rotation = angle;
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += (_Gravity * gravityScale + _Force / _Mass) * dt;
            }

            _Force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
            if (!freezeRotation && angularVelocity != 0)
            {
                rotation = _Rotation + angularVelocity * dt;
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        internal Rigidbody2D Body => GetComponentInParent<Rigidbody2D>();

        /// <summary>Axis-aligned box in world space (rotation ignored).</summary>
        internal virtual void Bounds(out Vector2 min, out Vector2 max)
        {
            min = max = transform.position;
        }

        internal bool Live => !_Destroyed && enabled && !_GameObject._Destroyed && !_GameObject._Asset && _GameObject.activeInHierarchy;
    }

    /// <summary>A box of size times the lossy scale, centred at the transform position plus offset.</summary>
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            var scale = transform.LossyScale;
            var centre = (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
            var half = new Vector2(Math.Abs(size.x * scale.x) / 2f, Math.Abs(size.y * scale.y) / 2f);
            min = centre - half;
            max = centre + half;
        }
    }

    public class Collision2D
    {
        internal Collider2D _Collider;

        /// <summary>The other object's collider.</summary>
        public Collider2D collider => _Collider;
        public GameObject gameObject => _Collider.gameObject;
    }

    public struct RaycastHit2D
    {
    }

    public static class Physics2D
    {
        /// <summary>Pairs touching after the last step, with whether the pair is a trigger pair.</summary>
        private static Dictionary<(Collider2D, Collider2D), bool> _Contacts = new Dictionary<(Collider2D, Collider2D), bool>();

        /// <summary>The first enabled collider on an active object whose box holds the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            foreach (var collider in Colliders())
            {
                collider.Bounds(out var min, out var max);
                if (point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y)
                {
                    return collider;
                }
            }

            return null;
        }

        private static List<Collider2D> Colliders() => Engine.Objects.ToArray().Where(go => !go._Destroyed && go.activeInHierarchy)
            .SelectMany(go => go._Components.OfType<Collider2D>()).Where(c => c.Live).ToList();

        internal static void Reset()
        {
            _Contacts.Clear();
        }

        /// <summary>
        /// Moves the bodies, then finds overlapping pairs of colliders on different bodies, at least one
        /// with a Rigidbody2D (no layers). Sends Exit for ended pairs, then Enter or Stay; a pair with a
        /// trigger gets the trigger messages.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var go in Engine.Objects.ToArray())
            {
                if (!go._Destroyed && go.activeInHierarchy)
                {
                    foreach (var body in go._Components.OfType<Rigidbody2D>().ToArray())
                    {
                        body.Step(dt);
                    }
                }
            }

            var colliders = Colliders();
            var boxes = colliders.Select(c =>
            {
                c.Bounds(out var min, out var max);
                return (min, max, body: c.Body);
            }).ToArray();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    var ba = boxes[i].body;
                    var bb = boxes[j].body;
                    var trigger = a.isTrigger || b.isTrigger;
                    if (ReferenceEquals(a._GameObject, b._GameObject) || (ba == null && bb == null) || ReferenceEquals(ba, bb))
                    {
                        continue;
                    }

                    if (boxes[i].min.x < boxes[j].max.x && boxes[j].min.x < boxes[i].max.x && boxes[i].min.y < boxes[j].max.y && boxes[j].min.y < boxes[i].max.y)
                    {
                        now[a._Id < b._Id ? (a, b) : (b, a)] = trigger;
                    }
                }
            }

            var old = _Contacts;
            _Contacts = now;
            foreach (var pair in old)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Send(pair.Key.Item1, pair.Key.Item2, pair.Value, "Exit");
                }
            }

            foreach (var pair in now.ToArray())
            {
                if (!pair.Key.Item1.Live || !pair.Key.Item2.Live)
                {
                    // Turned off by an earlier message of this step: no contact.
                    _Contacts.Remove(pair.Key);
                    continue;
                }

                Send(pair.Key.Item1, pair.Key.Item2, pair.Value, old.ContainsKey(pair.Key) ? "Stay" : "Enter");
            }
        }

        private static void Send(Collider2D a, Collider2D b, bool trigger, string phase)
        {
            Deliver(a, b, trigger, phase);
            Deliver(b, a, trigger, phase);
        }

        /// <summary>Tells the collider's object, and its body's object if that is another one.</summary>
        private static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            object argument = trigger ? (object)other : new Collision2D { _Collider = other };
            var message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            var body = self._Destroyed ? null : self.Body;
            foreach (var go in new[] { self._GameObject, body?._GameObject }.Distinct())
            {
                if (go != null && !go._Destroyed && go.activeInHierarchy)
                {
                    Engine.SendMessage(go, message, argument);
                }
            }
        }
    }
}
