// Stand-in for Unity's Transform: the hierarchy, paths and position, rotation and scale with real
// vector and quaternion maths.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        internal void Collect(List<GameObject> into)
        {
            into.Add(gameObject);
            foreach (Transform c in children.ToArray()) c.Collect(into);
        }

        public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                if (value == this) return;
                Vector3 pos = position;
                Quaternion rot = rotation;
                Vector3 scale = lossyScale;
                List<GameObject> subtree = new List<GameObject>();
                Collect(subtree);
                List<bool> before = subtree.ConvertAll(g => g.activeInHierarchy && g.inScene);
                m_parent?.children.Remove(this);
                m_parent = value;
                value?.children.Add(this);
                position = pos;
                rotation = rot;
                Vector3 ps = value != null ? value.lossyScale : Vector3.one;
                m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                for (int i = 0; i < subtree.Count; i++)
                    if (before[i] != (subtree[i].activeInHierarchy && subtree[i].inScene))
                        subtree[i].ActivationChanged(!before[i]);
            }
        }

        static float Div(float a, float b) { return b == 0f ? a : a / b; }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException in this stub, while
        /// Unity throws its own out-of-bounds exception.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public Transform FindChild(string name) { return Find(name); }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 lossyScale
        {
            // This stub multiplies the local scales component by component and ignores any
            // rotation between levels. Unity derives lossyScale from the whole world matrix, so
            // under a rotated parent with uneven scale the two give different values.
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { m_localRotation = Quaternion.Euler(value); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void LookAt(Transform target)
        {
            Vector3 dir = target.position - position;
            if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        public void Rotate(Vector3 eulerAngles) { m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>Unity's obsolete form: the angle is in radians, about a local axis.</summary>
        public void RotateAroundLocal(Vector3 axis, float angle)
        {
            m_localRotation = m_localRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
        }
    }
}
