// Stand-in for the Unity engine: Transform and RectTransform (no rotation; scale does not affect positions).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        [SerializeField]
        private Vector3 m_LocalPosition;
        [SerializeField]
        private Vector3 m_LocalScale = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
        }

        public void Translate(Vector3 translation)
        {
            m_LocalPosition += translation;
        }

        /// <summary>
        /// worldPositionStays is ignored and localPosition is kept as it is, whereas Unity, when
        /// the flag is true, changes the local values so that the world position stays.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            SetParentSilently(newParent);
            Scene.Refresh(gameObject);
        }

        internal void SetParentSilently(Transform newParent)
        {
            if (m_Parent != null)
            {
                m_Parent.children.Remove(this);
            }
            m_Parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);

        /// <summary>The position within the parent (the anchors are taken to be the parent's centre).</summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        /// <summary>
        /// Unity measures this rect from the pivot; this stub always takes the pivot to be the
        /// centre.
        /// </summary>
        public Rect rect
        {
            get { return new Rect(-m_SizeDelta.x / 2f, -m_SizeDelta.y / 2f, m_SizeDelta.x, m_SizeDelta.y); }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal)
            {
                m_SizeDelta.x = size;
            }
            else
            {
                m_SizeDelta.y = size;
            }
        }
    }
}
