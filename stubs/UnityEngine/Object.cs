// Part of the Unity engine stand-in: UnityEngine.Object (null semantics, Destroy, Instantiate).
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        /// <summary>Deferred: the object goes at the end of the current (or next) EngineLoop.Frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is not null && !obj.destroyed) EngineLoop.pendingDestroy.Add(obj);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object clone = Instantiate(original);
            Transform t = clone is GameObject g ? g.transform : ((Component)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        /// <summary>Deep copy of the object tree (children and components); the copy is a scene root named "…(Clone)".</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var awake = new List<MonoBehaviour>();
            GameObject copy = CloneTree(src, null, awake);
            copy.name = src.name + "(Clone)";
            EngineLoop.roots.Add(copy);
            // Awake runs on every cloned behaviour, even on inactive objects, and OnEnable never
            // runs. Unity awakes only the active ones and follows with OnEnable.
            foreach (MonoBehaviour b in awake) EngineLoop.Call(b, "Awake");
            if (original is GameObject) return (T)(Object)copy;
            return (T)(Object)copy.components[src.components.IndexOf((Component)(Object)original)];
        }

        static GameObject CloneTree(GameObject src, Transform parent, List<MonoBehaviour> awake)
        {
            var go = new GameObject(src.name, false);
            go.active = src.active;
            go.components.Clear();
            foreach (Component c in src.components)
            {
                // A shallow copy: fields other than UnityEvents still share their lists and point
                // at the original tree's objects. Unity instead deep-copies serialized fields and
                // remaps references into the clone.
                var k = (Component)c.MemberwiseClone();
                k.gameObject = go;
                if (k is Transform t)
                {
                    t.children = new List<Transform>();
                    t.parentTransform = parent;
                }
                for (System.Type type = k.GetType(); type != null; type = type.BaseType)
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(UnityEvent).IsAssignableFrom(f.FieldType) && f.GetValue(k) is UnityEvent e)
                            f.SetValue(k, e.CloneWithPersistent());
                if (k is MonoBehaviour m) awake.Add(m);
                go.components.Add(k);
            }
            parent?.children.Add(go.transform);
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, go.transform, awake);
            return go;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = x is null || x.destroyed, yn = y is null || y.destroyed;
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
    }
}
