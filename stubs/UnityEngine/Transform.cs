// Stand-in for Unity's Transform and RectTransform: hierarchy, local and world position and scale
// (no rotation), and the few RectTransform sizes the UI scripts read and write.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Position and scale are all this stub keeps; Unity's Transform also carries a rotation
        /// that feeds into its world position.
        /// </summary>
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        internal Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                {
                    return localPosition;
                }
                Vector3 s = parentTransform.lossyScale;
                Vector3 p = parentTransform.position;
                return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = parentTransform.lossyScale;
                Vector3 p = parentTransform.position;
                localPosition = new Vector3(Div(value.x - p.x, s.x), Div(value.y - p.y, s.y), Div(value.z - p.z, s.z));
            }
        }

        private static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        /// <summary>With worldPositionStays the world position and scale are kept.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            Vector3 scale = lossyScale;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                position = world;
            }
            Engine.Refresh(go);
        }

        internal void Detach()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform = null;
            }
        }

        internal void AttachTo(Transform newParent)
        {
            parentTransform = newParent;
            newParent.children.Add(this);
        }

        public void Translate(Vector3 translation)
        {
            position = position + translation;
        }

        /// <summary>A child by name or by a path of names; inactive children are found too.</summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public Transform FindChild(string path) { return Find(path); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// A plain field here that nothing else reads; in Unity, setting offsetMin moves the
        /// rectangle's lower-left corner and so also changes sizeDelta and anchoredPosition.
        /// </summary>
        public Vector2 offsetMin;

        public Vector2 anchoredPosition
        {
            // Here it is always the x and y of localPosition; in Unity it is the pivot's position
            // measured from the anchors, so the two differ unless anchors and pivot line up.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// Always starts at (0, 0) with sizeDelta as its size here; Unity offsets x and y by the
        /// pivot (a centred pivot gives minus half the size), and its width and height equal
        /// sizeDelta only when the anchors meet.
        /// </summary>
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
