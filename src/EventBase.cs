/// <summary>
/// 事件基类
/// </summary>
public class EventBase
{
	public object eventValue;
	
	public string sEventName;
	
	/// <summary>
	/// Defaults the name to the runtime type's full name, so each subclass uses its own name as its
	/// key.
	/// </summary>
	public EventBase() {
		
		//key值
		sEventName = GetType().FullName;
	}
	
	public EventBase(string eventName, object ev)
	{
		eventValue = ev;
		sEventName = eventName;
	}
}
