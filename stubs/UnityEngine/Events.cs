// Part of the Unity engine stand-in: UnityEngine.Events (UnityEvent) and UnityEngine.EventSystems (pointer interfaces).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<(string method, string argument)> persistent = new List<(string, string)>();
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>Removes the runtime listeners only; persistent (layout) bindings stay, as in Unity.</summary>
        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>A binding made "in the inspector": resolved at invoke time to the first live MonoBehaviour
        /// in the scene (active ones first) with a public method of that name.</summary>
        public void AddPersistentListener(string methodName, string argument) => persistent.Add((methodName, argument));

        public void Invoke()
        {
            foreach (var (method, argument) in persistent.ToArray()) CallPersistent(method, argument);
            foreach (UnityAction call in listeners.ToArray()) call();
        }

        internal UnityEvent CloneWithPersistent()
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.persistent = new List<(string, string)>(persistent);
            copy.listeners = new List<UnityAction>();
            return copy;
        }

        static void CallPersistent(string name, string argument)
        {
            MethodInfo Target(MonoBehaviour b)
            {
                MethodInfo[] ms = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                return ms.FirstOrDefault(m => m.GetParameters().Length == (argument == null ? 0 : 1)) ?? ms.FirstOrDefault();
            }
            List<MonoBehaviour> all = EngineLoop.LiveBehaviours();
            // The target is looked up by method name over the whole scene at invoke time,
            // preferring active objects. In Unity, each persistent call is bound to the specific
            // object set for it.
            MonoBehaviour target = all.FirstOrDefault(b => b.gameObject.activeInHierarchy && Target(b) != null)
                ?? all.FirstOrDefault(b => Target(b) != null);
            if (target is null)
            {
                EngineLoop.Print("[Missing] no MonoBehaviour has a public method " + name);
                return;
            }
            MethodInfo method = Target(target);
            object[] args = method.GetParameters().Length == 1 ? new object[] { argument } : null;
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Carries no data here, unlike Unity, where it holds the pointer position, button and other
    /// details.
    /// </summary>
    public class PointerEventData { }

    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
