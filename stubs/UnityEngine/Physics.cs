// Part of the Unity engine stand-in: 2D/3D colliders and rigidbodies, point queries and trigger enter/exit (no dynamics).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }

    // ---- 2D ----
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>(true);

        internal Vector2 WorldCenter
        {
            get { Vector3 p = transform.position; return new Vector2(p.x, p.y); }
        }
        internal abstract bool IsCircle { get; }
        internal abstract Vector2 WorldHalf { get; }   // half size for a box, (radius, radius) for a circle

        public bool OverlapPoint(Vector2 point)
        {
            Vector2 c = WorldCenter, h = WorldHalf;
            if (IsCircle) return (point - c).sqrMagnitude <= h.x * h.x;
            // The box test is axis-aligned and centred on the transform. Unlike Unity's
            // BoxCollider2D, this stub applies neither the transform's rotation nor a collider
            // offset, so a rotated box is tested as if unrotated.
            return Math.Abs(point.x - c.x) <= h.x && Math.Abs(point.y - c.y) <= h.y;
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.IsCircle && b.IsCircle) return (a.WorldCenter - b.WorldCenter).magnitude <= a.WorldHalf.x + b.WorldHalf.x;
            if (a.IsCircle) { Collider2D t = a; a = b; b = t; }
            Vector2 ac = a.WorldCenter, ah = a.WorldHalf, bc = b.WorldCenter, bh = b.WorldHalf;
            if (!b.IsCircle) return Math.Abs(ac.x - bc.x) <= ah.x + bh.x && Math.Abs(ac.y - bc.y) <= ah.y + bh.y;
            var nearest = new Vector2(Mathf.Clamp(bc.x, ac.x - ah.x, ac.x + ah.x), Mathf.Clamp(bc.y, ac.y - ah.y, ac.y + ah.y));
            return (nearest - bc).sqrMagnitude <= bh.x * bh.x;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }
        internal override bool IsCircle => false;
        internal override Vector2 WorldHalf { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(m_Size.x * s.x) / 2f, Math.Abs(m_Size.y * s.y) / 2f); } }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }
        internal override bool IsCircle => true;
        internal override Vector2 WorldHalf { get { Vector3 s = transform.lossyScale; float r = m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); return new Vector2(r, r); } }
    }

    public class Rigidbody2D : Component
    {
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] bool m_IsKinematic;
        public float gravityScale { get => m_GravityScale; set => m_GravityScale = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
    }

    public static class Physics2D
    {
        internal static readonly TriggerWorld<Collider2D> world = new TriggerWorld<Collider2D>(
            c => c.isTrigger, c => c.attachedRigidbody, Collider2D.Overlap, "OnTriggerEnter2D", "OnTriggerExit2D");

        /// <summary>The first active collider (in creation order) on a layer in layerMask that contains point.</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask)
        {
            foreach (Collider2D c in world.Live())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point)) return c;
            return null;
        }
    }

    // ---- 3D ----
    public abstract class Collider : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);
        internal abstract bool IsSphere { get; }
        internal abstract Vector3 WorldCenter { get; }
        internal abstract Vector3 WorldHalf { get; }   // half size for a box, (r, r, r) for a sphere

        internal static bool Overlap(Collider a, Collider b)
        {
            if (a.IsSphere && b.IsSphere) return (a.WorldCenter - b.WorldCenter).magnitude <= a.WorldHalf.x + b.WorldHalf.x;
            if (a.IsSphere) { Collider t = a; a = b; b = t; }
            Vector3 ac = a.WorldCenter, ah = a.WorldHalf, bc = b.WorldCenter, bh = b.WorldHalf;
            if (!b.IsSphere) return Math.Abs(ac.x - bc.x) <= ah.x + bh.x && Math.Abs(ac.y - bc.y) <= ah.y + bh.y && Math.Abs(ac.z - bc.z) <= ah.z + bh.z;
            var nearest = new Vector3(Mathf.Clamp(bc.x, ac.x - ah.x, ac.x + ah.x), Mathf.Clamp(bc.y, ac.y - ah.y, ac.y + ah.y), Mathf.Clamp(bc.z, ac.z - ah.z, ac.z + ah.z));
            return (nearest - bc).sqrMagnitude <= bh.x * bh.x;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 size { get => m_Size; set => m_Size = value; }
        internal override bool IsSphere => false;
        /// <summary>
        /// The centre is scaled but not rotated, and both box tests in Overlap are axis-aligned.
        /// Unity places the centre through the full transform and turns the box with it.
        /// </summary>
        internal override Vector3 WorldCenter => transform.position + Vector3.Scale(m_Center, transform.lossyScale);
        internal override Vector3 WorldHalf { get { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), Math.Abs(m_Size.z * s.z)) / 2f; } }
    }

    public class SphereCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }
        internal override bool IsSphere => true;
        internal override Vector3 WorldCenter => transform.position + Vector3.Scale(m_Center, transform.lossyScale);
        internal override Vector3 WorldHalf { get { Vector3 s = transform.lossyScale; float r = m_Radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Vector3(r, r, r); } }
    }

    public class Rigidbody : Component
    {
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
    }

    public static class Physics
    {
        internal static readonly TriggerWorld<Collider> world = new TriggerWorld<Collider>(
            c => c.isTrigger, c => c.attachedRigidbody, Collider.Overlap, "OnTriggerEnter", "OnTriggerExit");
    }

    /// <summary>
    /// Trigger contacts, computed once per frame: a pair of active colliders touches when one is a
    /// trigger and at least one has a rigidbody (as the engine requires); a new contact sends the
    /// enter message, a lost one (apart, disabled, deactivated or destroyed) the exit message, to the
    /// behaviours on both objects (and on a rigidbody's object above them).
    /// </summary>
    internal sealed class TriggerWorld<T> where T : Behaviour
    {
        internal readonly List<T> colliders = new List<T>();
        readonly Dictionary<(int, int), (T, T)> contacts = new Dictionary<(int, int), (T, T)>();
        readonly Func<T, bool> isTrigger;
        readonly Func<T, Component> body;
        readonly Func<T, T, bool> overlap;
        readonly string enter, exit;

        internal TriggerWorld(Func<T, bool> isTrigger, Func<T, Component> body, Func<T, T, bool> overlap, string enter, string exit)
        {
            this.isTrigger = isTrigger; this.body = body; this.overlap = overlap; this.enter = enter; this.exit = exit;
        }

        static bool IsLive(T c) => !c.destroyed && c.enabled && !c.gameObject.pending && c.gameObject.activeInHierarchy;

        internal List<T> Live()
        {
            colliders.RemoveAll(c => c.destroyed);
            var l = new List<T>();
            foreach (T c in colliders) if (IsLive(c)) l.Add(c);
            return l;
        }

        internal void Clear() { colliders.Clear(); contacts.Clear(); }

        /// <summary>
        /// This runs once per frame. Unity finds trigger contacts in its fixed-timestep physics
        /// step, which can run zero, one or several times in a single frame.
        /// </summary>
        internal void Step()
        {
            List<T> live = Live();
            var bodies = new Component[live.Count];
            for (int i = 0; i < live.Count; i++) bodies[i] = body(live[i]);
            var now = new Dictionary<(int, int), (T, T)>();
            for (int i = 0; i < live.Count; i++)
            {
                if (bodies[i] == null) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    if (i == j || (bodies[j] != null && j < i)) continue;
                    T a = live[i], b = live[j];
                    if (!isTrigger(a) && !isTrigger(b)) continue;
                    if (bodies[j] != null && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!overlap(a, b)) continue;
                    var key = a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId);
                    now[key] = a.instanceId < b.instanceId ? (a, b) : (b, a);
                }
            }
            foreach (var kv in new List<KeyValuePair<(int, int), (T, T)>>(contacts))
                if (!now.ContainsKey(kv.Key)) { Send(kv.Value.Item1, kv.Value.Item2, exit); Send(kv.Value.Item2, kv.Value.Item1, exit); }
            foreach (var kv in now)
                if (!contacts.ContainsKey(kv.Key)) { Send(kv.Value.Item1, kv.Value.Item2, enter); Send(kv.Value.Item2, kv.Value.Item1, enter); }
            contacts.Clear();
            foreach (var kv in now) contacts[kv.Key] = kv.Value;
        }

        void Send(T to, T other, string message)
        {
            GameObject go = to.gameObject;
            if (go.destroyed || !go.activeInHierarchy) return;
            SendTo(go, other, message);
            Component rb = body(to);
            if (rb != null && !ReferenceEquals(rb.gameObject, go)) SendTo(rb.gameObject, other, message);
        }

        static void SendTo(GameObject go, T other, string message)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.SendMessage(mb, message, other, true);
        }
    }
}
