// Part of the Unity engine stand-in: Transform and RectTransform (hierarchy, positions, scale, rotation).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale in a hierarchy. World position = parent position + localPosition
    /// scaled by the parent's world scale (rotation and local Euler angles are kept as set, not applied).
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion rot = Quaternion.identity;
        Vector3 localEuler;
        Vector3 localScl = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        /// <summary>
        /// In Unity these angles and rotation are two views of one rotation; this stub stores them
        /// apart, so setting one leaves the other as it was.
        /// </summary>
        public Vector3 localEulerAngles { get => localEuler; set => localEuler = value; }

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.position + Vector3.Scale(parentT.lossyScale, localPos);
            set => localPos = parentT == null ? value : Divide(value - parentT.position, parentT.lossyScale);
        }
        public Quaternion rotation { get => rot; set => rot = value; }
        public Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

        static Vector3 Divide(Vector3 v, Vector3 s) => new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);


        // ---- hierarchy ----
        public Transform parent { get => parentT; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetSiblingIndex(int index)
        {
            // On a root object this stub does nothing, while Unity reorders the root objects of
            // the scene.
            if (parentT == null) return;
            parentT.children.Remove(this);
            parentT.children.Insert(Mathf.Clamp(index, 0, parentT.children.Count), this);
        }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || (p != null && p.IsChildOf(this))) return;
            if (ReferenceEquals(p, parentT)) return;
            GameObject go = gameObject;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            int scene = parentT == null ? go.sceneHandle : root.gameObject.sceneHandle;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this); else go.sceneHandle = scene;
            if (worldPositionStays)
            {
                position = wp;
                localScl = p == null ? ws : Divide(ws, p.lossyScale);
            }
            Engine.ActiveChanged(go, was);
        }

        /// <summary>A child by name, or a path of names joined by '/'; inactive children count.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // ---- internal ----
        internal virtual void CopyLocalFrom(Transform s) { localPos = s.localPos; rot = s.rot; localEuler = s.localEuler; localScl = s.localScl; }
        internal void AttachRaw(Transform p) { parentT = p; p.children.Add(this); }
        internal void TakeOver(Transform old)
        {
            CopyLocalFrom(old);
            parentT = old.parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentT = this;
            old.children.Clear();
            old.destroyed = true;
        }
    }

    /// <summary>A UI transform: sizeDelta is the rect size.</summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        internal override void CopyLocalFrom(Transform s)
        {
            base.CopyLocalFrom(s);
            if (s is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }
}
