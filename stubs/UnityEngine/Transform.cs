// Stand-in for Unity's Transform and RectTransform (UnityEngine): hierarchy with local and world position, rotation, scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        internal Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        internal Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            var v = Quaternion.Inverse(m_LocalRotation) * (p - localPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Transform parent { get => m_Parent; set => SetParent(value); }

        /// Reparents keeping the world position, rotation and scale (Unity's worldPositionStays).
        public void SetParent(Transform p)
        {
            if (p == m_Parent) return;
            for (var a = p; a != null; a = a.m_Parent) if (a == this) return;
            var go = m_GameObject;
            bool was = go.Running;
            var wp = position; var wr = rotation; var ws = lossyScale;
            m_Parent?.m_Children.Remove(this);
            m_Parent = p;
            p?.m_Children.Add(this);
            position = wp; rotation = wr;
            if (p != null)
            {
                var ps = p.lossyScale;
                m_LocalScale = new Vector3(ps.x == 0f ? m_LocalScale.x : ws.x / ps.x, ps.y == 0f ? m_LocalScale.y : ws.y / ps.y, ps.z == 0f ? m_LocalScale.z : ws.z / ps.z);
            }
            else m_LocalScale = ws;
            bool now = go.Running;
            if (!was && now) EngineHost.ActivateTree(go);
            else if (was && !now) EngineHost.DeactivateTree(go);
        }

        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];
        /// <summary>
        /// A root always gives 0 here, while Unity gives a root object's index among the scene's
        /// root objects.
        /// </summary>
        public int GetSiblingIndex() => m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root stays where it is here, while Unity reorders the scene's root objects.
            if (m_Parent == null) return;
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(System.Math.Max(0, System.Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// Moves in the object's own axes (Unity's Space.Self).
        public void Translate(Vector3 translation) => position += rotation * translation;

        /// Rotates about the object's own axes (Unity's Space.Self).
        public void Rotate(Vector3 eulers) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        internal virtual void CopyLocalValues(Transform src)
        {
            localPosition = src.localPosition; m_LocalRotation = src.m_LocalRotation; m_LocalScale = src.m_LocalScale;
        }

        /// AddComponent<RectTransform>(): a RectTransform takes this one's place, values and hierarchy.
        internal RectTransform ReplaceByRect()
        {
            var r = new RectTransform();
            r.CopyLocalValues(this);
            r.m_GameObject = m_GameObject;
            r.m_Parent = m_Parent;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = r;
            foreach (var c in m_Children) { c.m_Parent = r; r.m_Children.Add(c); }
            m_GameObject.m_Components[m_GameObject.m_Components.IndexOf(this)] = r;
            m_Destroyed = true;
            return r;
        }
    }

    public class RectTransform : Transform
    {
        internal RectTransform() { }

        /// Mirrors localPosition's x and y.
        public Vector2 anchoredPosition
        {
            // Unity measures anchoredPosition from the anchor reference point, so there it can
            // differ from localPosition when the anchors do not sit at the parent's pivot; here
            // the two never differ.
            get { var p = localPosition; return new Vector2(p.x, p.y); }
            set { var p = localPosition; localPosition = new Vector3(value.x, value.y, p.z); }
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        internal override void CopyLocalValues(Transform src)
        {
            base.CopyLocalValues(src);
            if (src is RectTransform r) { sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; }
        }
    }
}
