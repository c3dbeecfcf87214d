// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    /// <summary>Position in the hierarchy. Kept simply: world position = parent's world position + localPosition;
    /// rotation is kept as Euler angles and only used around z for directions; scale is local only.</summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Vector3 localEulerValue;
        internal Vector3 localScaleValue = new Vector3(1f, 1f, 1f);

        protected Transform() { }

        // ---- hierarchy ----
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            SceneGraph.Reparent(this, p, worldPositionStays);
        }

        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.gameObjectRef.name == part) { next = child; break; }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == p) return true;
            }
            return false;
        }

        public void SetSiblingIndex(int index) { SceneGraph.SetSiblingIndex(this, index); }

        public void SetAsFirstSibling() { SceneGraph.SetSiblingIndex(this, 0); }

        public void SetAsLastSibling() { SceneGraph.SetSiblingIndex(this, int.MaxValue); }

        // ---- position ----
        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 position
        {
            // Only the parent's position is added, so a parent's rotation and scale never move a
            // child here, unlike in Unity. For example, a child at localPosition (1,0,0) under a
            // parent at the origin that is rotated 90° about z, or scaled by 2, stays at (1,0,0),
            // where Unity gives (0,1,0) or (2,0,0).
            get { return parentTransform == null ? localPositionValue : parentTransform.position + localPositionValue; }
            set { localPositionValue = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        // ---- rotation (Euler angles; directions use the z angle only) ----
        public Vector3 localEulerAngles
        {
            get { return localEulerValue; }
            set { localEulerValue = value; }
        }

        public Vector3 eulerAngles
        {
            // Angles add component by component and are never wrapped: a parent z of 350 plus a
            // local z of 20 gives 370, while Unity's eulerAngles reports 10.
            get { return parentTransform == null ? localEulerValue : parentTransform.eulerAngles + localEulerValue; }
            set { localEulerValue = parentTransform == null ? value : value - parentTransform.eulerAngles; }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(localEulerValue); }
            set { localEulerValue = value.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        float ZRadians { get { return eulerAngles.z * (float)Math.PI / 180f; } }

        public Vector3 up
        {
            get { float a = ZRadians; return new Vector3(-(float)Math.Sin(a), (float)Math.Cos(a), 0f); }
            set { SetZAngle((float)Math.Atan2(-value.x, value.y)); }
        }

        public Vector3 right
        {
            get { float a = ZRadians; return new Vector3((float)Math.Cos(a), (float)Math.Sin(a), 0f); }
            set { SetZAngle((float)Math.Atan2(value.y, value.x)); }
        }

        void SetZAngle(float radians)
        {
            Vector3 e = eulerAngles;
            eulerAngles = new Vector3(e.x, e.y, radians * 180f / (float)Math.PI);
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World) { position = position + translation; return; }
            float a = ZRadians, c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            position = position + new Vector3(translation.x * c - translation.y * s, translation.x * s + translation.y * c, translation.z);
        }
    }

    /// <summary>Plain UI layout state; anchoredPosition is tied to localPosition (anchors at the parent's centre).</summary>
    public sealed class RectTransform : Transform
    {
        Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPositionValue.x, localPositionValue.y); }
            set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// These are plain stored values here. In Unity, offsetMin and offsetMax derive from the
        /// anchors, sizeDelta and pivot, and setting them changes those.
        /// </summary>
        public Vector2 offsetMin { get; set; }

        public Vector2 offsetMax { get; set; }

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDeltaValue;
                return new Rect(-size.x * pivot.x, -size.y * pivot.y, size.x, size.y);
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException() { }

        public UnityException(string message) : base(message) { }
    }
}
