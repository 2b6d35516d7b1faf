// Part of the Unity engine stand-in: the player loop (scene roots, Start/Update, Invoke, coroutines, Destroy, pointer events).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Timer
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
        }

        const double Epsilon = 1e-6;

        /// <summary>Where the engine's one-line messages go.</summary>
        public static Action<string> Print = Console.WriteLine;
        public static bool quitRequested;

        internal static double clock;
        internal static long frame;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>One frame: clock, Start, Update, due Invokes, due coroutines, then the deferred Destroys.</summary>
        public static void Frame(float deltaSeconds)
        {
            clock += deltaSeconds;
            frame++;
            List<MonoBehaviour> all = LiveBehaviours();
            foreach (MonoBehaviour b in all)
                if (!b.destroyed && !started.Contains(b) && b.enabled && b.gameObject.activeInHierarchy)
                {
                    started.Add(b);
                    if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
            foreach (MonoBehaviour b in all)
                if (!b.destroyed && started.Contains(b) && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            foreach (Timer t in timers.Where(t => t.due <= clock + Epsilon).OrderBy(t => t.due).ToList())
            {
                timers.Remove(t);
                if (t.owner.destroyed) continue;
                if (Method(t.owner.GetType(), t.method) is null)
                    Print("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else Call(t.owner, t.method);
            }
            foreach (Coroutine c in routines.ToList())
            {
                // A coroutine keeps being resumed here while its GameObject is inactive, unlike
                // Unity, which stops the coroutines of a deactivated GameObject.
                if (!routines.Contains(c) || frame < c.resumeFrame || clock + Epsilon < c.resumeAt) continue;
                if (c.owner.destroyed) routines.Remove(c);
                else Step(c);
            }
            FlushDestroys();
        }

        /// <summary>Runs a coroutine until its next yield (a nested IEnumerator runs to its end first).</summary>
        internal static void Step(Coroutine c)
        {
            try
            {
                while (c.stack.Count > 0)
                {
                    IEnumerator top = c.stack.Peek();
                    if (!top.MoveNext()) { c.stack.Pop(); continue; }
                    if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                    c.resumeFrame = frame + 1;
                    // Any yielded value other than WaitForSeconds or an IEnumerator waits one
                    // frame here, including a Coroutine or an AsyncOperation. Unity instead waits
                    // for that coroutine to finish or that operation to complete.
                    c.resumeAt = top.Current is WaitForSeconds w ? clock + w.seconds : 0;
                    return;
                }
            }
            catch (Exception e) { Report(e); }
            routines.Remove(c);
        }

        /// <summary>
        /// Objects are removed without OnDestroy being called on their behaviours, as Unity would
        /// do. A Transform passed to Destroy is dropped silently here, where Unity refuses it with
        /// an error.
        /// </summary>
        static void FlushDestroys()
        {
            Object[] pending = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object obj in pending)
            {
                if (obj.destroyed) continue;
                if (obj is GameObject go)
                {
                    Transform parent = go.transform.parentTransform;
                    if (parent is null) roots.Remove(go);
                    else parent.children.Remove(go.transform);
                    go.transform.parentTransform = null;
                    MarkDestroyed(go);
                }
                else if (obj is Component c && !(c is Transform))
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
                else if (!(obj is Component)) obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>Every MonoBehaviour of the scene, depth-first, active or not.</summary>
        internal static List<MonoBehaviour> LiveBehaviours()
        {
            var list = new List<MonoBehaviour>();
            void Walk(GameObject go)
            {
                if (go.destroyed) return;
                foreach (Component c in go.components) if (c is MonoBehaviour b) list.Add(b);
                foreach (Transform child in go.transform.children) Walk(child.gameObject);
            }
            foreach (GameObject root in roots.ToArray()) Walk(root);
            return list;
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found is null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                    null, Type.EmptyTypes, null);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a parameterless message (any access) if the behaviour has it; an exception is printed, not thrown.</summary>
        internal static object Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m is null) return null;
            try { return m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Report(e); return null; }
        }

        /// <summary>Prints "[Exception] Type: message at first-frame", as Unity logs an exception and goes on.</summary>
        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            string frame0 = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Print("[Exception] " + e.GetType().Name + ": " + e.Message.Replace('\n', ' ').Replace("\r", "") + " " + (frame0.Length > 0 ? frame0 : "at ?"));
        }

        public static void Click(GameObject target) => Pointer<IPointerClickHandler>(target, (h, d) => h.OnPointerClick(d));
        public static void Enter(GameObject target) => Pointer<IPointerEnterHandler>(target, (h, d) => h.OnPointerEnter(d));
        public static void Exit(GameObject target) => Pointer<IPointerExitHandler>(target, (h, d) => h.OnPointerExit(d));

        /// <summary>Moves the mouse to the target, then hands the event to the first object from the target upward
        /// that has an enabled handler (all its enabled handlers, as Unity's event system).</summary>
        static void Pointer<T>(GameObject target, Action<T, PointerEventData> call)
        {
            Vector3 p = target.transform.position;
            Input.mousePosition = p;
            var data = new PointerEventData();
            for (Transform t = target.transform; t is not null; t = t.parentTransform)
            {
                List<Component> handlers = t.gameObject.components
                    .Where(c => c is T && c is Behaviour b && b.enabled && b.gameObject.activeInHierarchy).ToList();
                if (handlers.Count == 0) continue;
                foreach (Component h in handlers)
                {
                    try { call((T)(object)h, data); }
                    catch (Exception e) { Report(e); }
                }
                return;
            }
        }

        /// <summary>OnApplicationQuit on every behaviour of the scene.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in LiveBehaviours()) Call(b, "OnApplicationQuit");
        }

        /// <summary>Empties the scene, timers, coroutines and prefab cache; clock and mouse back to zero.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots) MarkDestroyed(root);
            roots.Clear();
            pendingDestroy.Clear();
            timers.Clear();
            routines.Clear();
            started.Clear();
            Resources.prefabs.Clear();
            quitRequested = false;
            clock = 0;
            frame = 0;
            Input.mousePosition = Vector3.zero;
        }
    }
}
