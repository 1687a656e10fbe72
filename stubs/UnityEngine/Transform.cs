// Stand-in for the Unity engine's Transform and RectTransform: the parent/child tree and plain 2D positions (no rotation or scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return parentField; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 position
        {
            get { return parentField is null ? localPosition : parentField.position + localPosition; }
            set { localPosition = parentField is null ? value : value - parentField.position; }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (ReferenceEquals(parent, parentField)) return;
            for (Transform t = parent; !(t is null); t = t.parentField)
            {
                if (ReferenceEquals(t, this)) throw new InvalidOperationException("A transform can't be its own ancestor.");
            }
            Vector3 world = position;
            GameObject.ChangeHierarchy(gameObject, () =>
            {
                Detach();
                if (!(parent is null)) Attach(parent);
                if (worldPositionStays) position = world;
            });
        }

        internal void Attach(Transform parent)
        {
            parentField = parent;
            parent.children.Add(this);
        }

        internal void Detach()
        {
            if (parentField is null) return;
            parentField.children.Remove(this);
            parentField = null;
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null) return null;
                current = next;
            }
            return current;
        }

        public void SetAsLastSibling()
        {
            // A root transform is left where it is; Unity also reorders root objects among the
            // scene's roots.
            if (parentField is null) return;
            parentField.children.Remove(this);
            parentField.children.Add(this);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + point;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            return point - position;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; }

        internal RectTransform()
        {
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            // Corners come from sizeDelta alone, as if all anchors met at one point; Unity sizes
            // the rect from the anchors plus sizeDelta.
            float x0 = -pivot.x * sizeDelta.x, x1 = (1 - pivot.x) * sizeDelta.x;
            float y0 = -pivot.y * sizeDelta.y, y1 = (1 - pivot.y) * sizeDelta.y;
            fourCornersArray[0] = new Vector3(x0, y0, 0);
            fourCornersArray[1] = new Vector3(x0, y1, 0);
            fourCornersArray[2] = new Vector3(x1, y1, 0);
            fourCornersArray[3] = new Vector3(x1, y0, 0);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            Vector3 origin = position;
            for (int i = 0; i < 4; i++) fourCornersArray[i] = fourCornersArray[i] + origin;
        }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // cam is ignored and true is always returned; Unity returns false when the point can't
            // be projected onto the rectangle's plane.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
