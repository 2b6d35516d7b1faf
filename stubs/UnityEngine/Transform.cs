// Part of the Unity engine stand-in: Transform and RectTransform (the object tree).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        /// <summary>Setting it moves the object (a null parent makes it a scene root); localPosition is kept.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (value is not null && ReferenceEquals(value, parentTransform)) return;
                if (parentTransform is null) EngineLoop.roots.Remove(gameObject);
                else parentTransform.children.Remove(this);
                parentTransform = value;
                if (value is null) EngineLoop.roots.Add(gameObject);
                else value.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>The first direct child of that name (active or not).</summary>
        public Transform FindChild(string name) => children.Find(c => c.gameObject.name == name);

        /// <summary>The direct children (a snapshot: moving children while enumerating is safe).</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
