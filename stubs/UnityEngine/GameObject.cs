// Stand-in for the Unity engine's GameObject: a named node with a RectTransform, components and an active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly RectTransform rectTransform;
        internal bool activeSelfField = true;
        internal bool isAsset;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, unlike Unity, where only UI objects have one
            // and others a plain Transform.
            rectTransform = new RectTransform();
            AttachComponent(rectTransform);
        }

        public Transform transform
        {
            get { return rectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfField) return false;
                Transform parent = rectTransform.parentField;
                return parent is null ? !isAsset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            ChangeHierarchy(this, () => activeSelfField = value);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T found) return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T)))
                throw new InvalidOperationException("A GameObject has its RectTransform already.");
            var c = (T)Activator.CreateInstance(typeof(T), true);
            AttachComponent(c);
            if (activeInHierarchy) AwakeComponent(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.gameObjectField = this;
            components.Add(c);
            if (c is MonoBehaviour mb) PlayerLoop.behaviours.Add(mb);
        }

        // Runs `change` (a flag or parent change under root) and sends Awake / OnDisable as the
        // subtree's activeInHierarchy changes.
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            bool wasActive = root.activeInHierarchy;
            change();
            bool isActive = root.activeInHierarchy;
            if (wasActive && !isActive) Deactivate(root);
            else if (!wasActive && isActive) Activate(root);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c.awoken && !c.destroyed) AwakeComponent(c);
            }
            foreach (Transform child in go.rectTransform.children.ToArray())
            {
                if (ReferenceEquals(child.parentField, go.rectTransform)) Activate(child.gameObject);
            }
        }

        static void AwakeComponent(Component c)
        {
            c.awoken = true;
            c.OnEngineAwake();
            // Activation sends Awake only; unlike Unity, no OnEnable follows.
            if (c is MonoBehaviour mb) PlayerLoop.SendMessage(mb, "Awake");
        }

        // The subtree rooted at go was active in the hierarchy and is not any more.
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    mb.StopAllCoroutinesInternal();
                    if (mb.awoken && mb.enabledField) PlayerLoop.SendMessage(mb, "OnDisable");
                }
            }
            foreach (Transform child in go.rectTransform.children.ToArray())
            {
                if (child.gameObject.activeSelfField) Deactivate(child.gameObject);
            }
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            try
            {
                if (activeInHierarchy) Deactivate(this);
            }
            finally
            {
                rectTransform.Detach();
                MarkDestroyed(this);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.rectTransform.children) MarkDestroyed(child.gameObject);
        }
    }
}
