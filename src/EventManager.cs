using System.Collections.Generic;

/// <summary>
/// Event bus by name: Trigger calls every receiver subscribed to that name with the parameters.
/// </summary>
public static class EventManager
{
    public delegate void EventReceiver(params object[] parameters);

    static Dictionary<string, EventReceiver> _events = new Dictionary<string, EventReceiver>();

    public static void Subscribe(string eventName, EventReceiver receiver)
    {
        _events.TryGetValue(eventName, out EventReceiver receivers);
        _events[eventName] = receivers + receiver;
    }

    public static void Trigger(string eventName, params object[] parameters)
    {
        // A name with no receiver does nothing.
        if (_events.TryGetValue(eventName, out EventReceiver receivers))
            receivers(parameters);
    }
}
