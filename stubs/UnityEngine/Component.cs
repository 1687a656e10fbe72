// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: parts of a GameObject, coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;
        internal bool awoken;

        public GameObject gameObject
        {
            get { return gameObjectField; }
        }

        public Transform transform
        {
            get { return gameObjectField.transform; }
        }

        public override string name
        {
            get { return gameObjectField is null ? base.name : gameObjectField.name; }
            set { if (gameObjectField is null) base.name = value; else gameObjectField.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObjectField.GetComponent<T>();
        }

        // Called once when the component first wakes (its GameObject active in the hierarchy).
        internal virtual void OnEngineAwake()
        {
        }

        internal override void DestroyNow()
        {
            // Destroying a Transform is silently ignored here; Unity refuses it with an error.
            if (destroyed || this is Transform) return;
            try
            {
                if (this is MonoBehaviour mb && mb.awoken && mb.enabledField && gameObjectField.activeInHierarchy)
                    PlayerLoop.SendMessage(mb, "OnDisable");
            }
            finally
            {
                gameObjectField.components.Remove(this);
                destroyed = true;
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                // Disabling sends OnDisable, but enabling sends no OnEnable, unlike Unity, which
                // calls OnEnable when a behaviour on an active object is enabled.
                if (!value && awoken && !destroyed && this is MonoBehaviour mb && gameObjectField.activeInHierarchy)
                    PlayerLoop.SendMessage(mb, "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = PlayerLoop.FindMethod(GetType(), methodName);
            // A missing method throws here, unlike Unity, which only logs an error.
            if (method == null) throw new MissingMethodException(GetType().Name, methodName);
            return StartCoroutine((IEnumerator)PlayerLoop.Call(method, this), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (destroyed || !gameObjectField.activeInHierarchy)
            {
                Debug.Write("Coroutine couldn't be started because the game object '" + name + "' is inactive!", LogType.Error);
                return null;
            }
            var coroutine = new Coroutine(this, routine, methodName);
            PlayerLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in PlayerLoop.coroutines)
            {
                if (ReferenceEquals(c.owner, this) && c.methodName == methodName) c.stopped = true;
            }
        }

        internal void StopAllCoroutinesInternal()
        {
            foreach (Coroutine c in PlayerLoop.coroutines)
            {
                if (ReferenceEquals(c.owner, this)) c.stopped = true;
            }
        }

        public void Invoke(string methodName, float time)
        {
            MethodInfo method = PlayerLoop.FindMethod(GetType(), methodName);
            // A missing method throws here, unlike Unity, which only logs an error.
            if (method == null) throw new MissingMethodException(GetType().Name, methodName);
            PlayerLoop.invokes.Add(new PlayerLoop.PendingInvoke { owner = this, method = method, due = PlayerLoop.clock + time });
        }
    }
}
