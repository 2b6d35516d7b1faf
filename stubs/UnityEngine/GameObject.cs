// Part of the Unity engine stand-in: GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;

        /// <summary>A new object: a root of the scene.</summary>
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            // A plain new object gets a RectTransform here, while Unity gives it a Transform.
            components.Add(new RectTransform { gameObject = this });
            if (inScene) EngineLoop.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        /// <summary>Adds the component; a MonoBehaviour's Awake runs at once.</summary>
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            // Awake runs here even on an inactive object, and OnEnable never does. Unity waits for
            // the object to be active, then runs Awake and OnEnable.
            if (c is MonoBehaviour b) EngineLoop.Call(b, "Awake");
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        /// <summary>The object itself first, then its active descendants depth-first.</summary>
        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when it is inactive, whereas Unity
            // returns one only from an active GameObject.
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
            {
                if (!child.gameObject.active) continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        /// <summary>Depth-first over the scene's active objects.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in EngineLoop.roots.ToArray())
            {
                GameObject found = Find(root, name);
                if (found is not null) return found;
            }
            return null;
        }

        static GameObject Find(GameObject go, string name)
        {
            if (go.destroyed || !go.active) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.transform.children)
            {
                GameObject found = Find(child.gameObject, name);
                if (found is not null) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Calls the named method (any access, no parameters) after the given seconds of loop time.</summary>
        public void Invoke(string methodName, float time) =>
            EngineLoop.timers.Add(new EngineLoop.Timer { owner = this, method = methodName, due = EngineLoop.clock + time });

        /// <summary>Runs the routine at once up to its first yield; the loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Starts even on an inactive GameObject, where Unity refuses and logs an error.
            var c = new Coroutine { owner = this, root = routine };
            c.stack.Push(routine);
            EngineLoop.routines.Add(c);
            EngineLoop.Step(c);
            return c;
        }

        public void StopCoroutine(IEnumerator routine) =>
            EngineLoop.routines.RemoveAll(c => ReferenceEquals(c.owner, this) && ReferenceEquals(c.root, routine));

        public void StopAllCoroutines() => EngineLoop.routines.RemoveAll(c => ReferenceEquals(c.owner, this));
    }
}
