using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game events: listeners register a method by name and are called at once when the event fires.
/// A listener of one type gets the fired arguments as one object[]; a listener of All gets the
/// event's type first, then the arguments.
/// </summary>
public static class GameEventController
{
    private class Listener
    {
        public GameObject Target;
        public GameEventType Type;
        public string Method;
    }

    private static readonly List<Listener> m_listeners = new List<Listener>();

    public static void RegisterForEvent(GameObject p_listener, GameEventType p_type, string p_methodName)
    {
        m_listeners.Add(new Listener { Target = p_listener, Type = p_type, Method = p_methodName });
    }

    public static void FireEvent(GameEventType p_type, params object[] p_params)
    {
        // Listeners whose objects are gone (a scene load destroys them) are dropped.
        m_listeners.RemoveAll(l => l.Target == null);
        object[] withType = new object[p_params.Length + 1];
        withType[0] = p_type;
        p_params.CopyTo(withType, 1);

        foreach (Listener listener in m_listeners.ToArray())
        {
            if (listener.Target == null) continue;
            if (listener.Type == p_type)
                listener.Target.SendMessage(listener.Method, p_params, SendMessageOptions.DontRequireReceiver);
            else if (listener.Type == GameEventType.All)
                listener.Target.SendMessage(listener.Method, withType, SendMessageOptions.DontRequireReceiver);
        }
    }
}
