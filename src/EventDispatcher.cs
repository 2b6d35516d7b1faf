using System.Collections.Concurrent;
using System.Collections.Generic;

public delegate void EventListenerDelegate(EventBase eb);

/// <summary>
/// 事件分发: replies are queued from any thread and handed to their listeners on the main
/// thread by OnTick.
/// </summary>
public class EventDispatcher
{
    private static readonly EventDispatcher instance = new EventDispatcher();

    private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
    private readonly ConcurrentQueue<EventBase> queue = new ConcurrentQueue<EventBase>();

    public static EventDispatcher Instance()
    {
        return instance;
    }

    /// <summary>
    /// 注册事件监听
    /// </summary>
    public void RegistEventListener(string eventName, EventListenerDelegate handler)
    {
        EventListenerDelegate existing;
        listeners.TryGetValue(eventName, out existing);
        listeners[eventName] = existing + handler;
    }

    /// <summary>
    /// 派发事件: queues it for the next OnTick.
    /// </summary>
    public void DispatchEvent(EventBase eb)
    {
        queue.Enqueue(eb);
    }

    /// <summary>
    /// Hands every queued event to its listeners; an event nobody listens to is dropped.
    /// </summary>
    public void OnTick()
    {
        EventBase eb;
        while (queue.TryDequeue(out eb))
        {
            EventListenerDelegate handler;
            if (listeners.TryGetValue(eb.sEventName, out handler))
            {
                handler(eb);
            }
        }
    }
}
