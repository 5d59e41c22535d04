// Stand-in for UnityEngine.Transform and RectTransform: every transform here is a RectTransform.
// The anchored position is kept and the local position is worked out from the parent's rect, as
// Unity does; a root's parent rect is the screen (screen = world = canvas units).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal RectTransform m_Parent;
        internal readonly List<RectTransform> m_Children = new List<RectTransform>();
        internal Vector2 m_AnchoredPosition;
        internal float m_Z;
        internal Vector2 m_SizeDelta = new Vector2(100, 100);
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        /// <summary>
        /// The loop walks a copy of the child list taken when it starts, so children added, moved
        /// or reparented during it don't change what it visits. Unity's enumerator reads the live
        /// children by index instead.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        /// <summary>The parent's rect in the parent's local space; the screen for a root.</summary>
        internal Rect ParentRect()
        {
            if (m_Parent == null) return new Rect(0, 0, Screen.width, Screen.height);
            return m_Parent.rect;
        }

        internal Vector2 AnchorReference()
        {
            var pr = ParentRect();
            return new Vector2(
                pr.x + pr.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                pr.y + pr.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        public Vector3 localPosition
        {
            get
            {
                var r = AnchorReference();
                return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_Z);
            }
            set
            {
                var r = AnchorReference();
                m_AnchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
                m_Z = value.z;
            }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 lossyScale
        {
            get
            {
                var s = m_LocalScale;
                for (var p = m_Parent; p != null; p = p.m_Parent) s = Vector3.Scale(s, p.m_LocalScale);
                return s;
            }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }

        public Vector3 TransformPoint(Vector3 p)
        {
            var world = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? world : m_Parent.TransformPoint(world);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(m_LocalRotation) * (local - localPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        private static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var newParent = (RectTransform)p;
            if (ReferenceEquals(newParent, m_Parent)) return;
            var go = m_GameObject;
            bool wasActive = go.activeInHierarchy;
            var worldPos = position;
            var worldScale = lossyScale;
            var worldRot = rotation;
            if (m_Parent != null) m_Parent.m_Children.Remove((RectTransform)this);
            else if (go.m_InScene) Engine.s_Roots.Remove(go);
            m_Parent = newParent;
            if (newParent != null) newParent.m_Children.Add((RectTransform)this);
            else if (go.m_InScene) Engine.s_Roots.Add(go);
            if (worldPositionStays)
            {
                var ps = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                rotation = worldRot;
                position = worldPos;
            }
            if (!go.m_InScene || Engine.s_Building) return;
            bool isActive = go.activeInHierarchy;
            if (wasActive && !isActive) Engine.Deactivated(go);
            else if (!wasActive && isActive) Engine.Activated(go);
        }

        public void SetSiblingIndex(int index)
        {
            var list = m_Parent == null ? null : m_Parent.m_Children;
            // A root has no list here, so reordering it does nothing. Unity reorders root objects
            // among the scene's roots.
            if (list == null) return;
            list.Remove((RectTransform)this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), (RectTransform)this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, p)) return true;
            }
            return false;
        }

        /// <summary>A child by name, or by a path "A/B" below this transform.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in ((Transform)t).m_Children)
                {
                    if (!c.m_GameObject.m_Destroyed && c.m_GameObject.name == part) { found = c; break; }
                }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        /// <summary>Unity's old name for Find.</summary>
        public Transform FindChild(string n) { return Find(n); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_Z); }
            set { m_AnchoredPosition = value; m_Z = value.z; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { m_AnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { m_AnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { m_Pivot = value; }
        }

        public Vector2 offsetMin
        {
            get { return m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                var max = offsetMax;
                m_SizeDelta = max - value;
                m_AnchoredPosition = value + Vector2.Scale(m_SizeDelta, m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                var min = offsetMin;
                m_SizeDelta = value - min;
                m_AnchoredPosition = min + Vector2.Scale(m_SizeDelta, m_Pivot);
            }
        }

        /// <summary>The rect in local space, around the pivot.</summary>
        public Rect rect
        {
            get
            {
                var pr = ParentRect();
                float w = pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }

        /// <summary>The rect on the screen (screen = world), for taps.</summary>
        internal Rect ScreenRect()
        {
            var c = new Vector3[4];
            GetWorldCorners(c);
            float x0 = Math.Min(Math.Min(c[0].x, c[1].x), Math.Min(c[2].x, c[3].x));
            float x1 = Math.Max(Math.Max(c[0].x, c[1].x), Math.Max(c[2].x, c[3].x));
            float y0 = Math.Min(Math.Min(c[0].y, c[1].y), Math.Min(c[2].y, c[3].y));
            float y1 = Math.Max(Math.Max(c[0].y, c[1].y), Math.Max(c[2].y, c[3].y));
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }
    }
}
