// Stand-in for the Unity engine's Object: names, destroyed-reads-as-null equality, Instantiate and deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;
        internal bool destroyPending;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal static bool IsAlive(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = IsAlive(a), bAlive = IsAlive(b);
            if (!aAlive || !bAlive) return aAlive == bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // Compares references only, so a destroyed object's Equals(null) is false here,
            // whereas Unity's Equals, like ==, treats it as null.
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Clone(original, parent);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent);
        }

        public static void Destroy(Object obj)
        {
            if (!IsAlive(obj) || obj.destroyPending) return;
            obj.destroyPending = true;
            PlayerLoop.pendingDestroys.Add(obj);
        }

        // Runs at the end of a frame for each object passed to Destroy.
        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        static Object Clone(Object original, Transform parent)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null or destroyed.");
            GameObject source;
            // This stub copies only GameObjects and Components; Unity also instantiates other
            // Objects such as ScriptableObjects.
            if (original is GameObject go) source = go;
            else if (original is Component c) source = c.gameObject;
            else throw new NotSupportedException("Instantiate supports GameObjects and Components only.");

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                    CopySerializedFields(from, (Component)pair.Value, map);
            }
            if (!(parent is null)) copy.transform.Attach(parent);
            if (copy.activeInHierarchy) GameObject.Activate(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name exactly; Unity appends "(Clone)" to the name of the
            // instantiated root.
            var copy = new GameObject(original.name);
            copy.activeSelfField = original.activeSelfField;
            map[original] = copy;
            RectTransform fromT = original.rectTransform, toT = copy.rectTransform;
            toT.localPosition = fromT.localPosition;
            toT.pivot = fromT.pivot;
            toT.sizeDelta = fromT.sizeDelta;
            map[fromT] = toT;
            foreach (Component c in original.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                copy.AttachComponent(nc);
                map[c] = nc;
            }
            foreach (Transform child in original.transform.children)
            {
                if (child.gameObject.destroyed) continue;
                CloneTree(child.gameObject, map).transform.Attach(toT);
            }
            return copy;
        }

        static void CopySerializedFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // UnityEvent fields keep the copy's own fresh events; Unity copies their
                    // persistent listeners.
                    if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(Dictionary<,>)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var newList = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) newList.Add(CopyValue(item, map));
                return newList;
            }
            // Other values are copied by reference, so a serializable class instance is shared
            // with the copy; Unity gives the copy its own.
            return value;
        }
    }
}
