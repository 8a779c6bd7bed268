using UnityEngine;

/// <summary>
/// Game events: listeners register a method by name and are called when the event fires.
/// </summary>
public static class GameEventController
{
    public static void RegisterForEvent(GameObject p_listener, GameEventType p_type, string p_methodName)
    {
        throw new System.NotImplementedException();
    }

    public static void FireEvent(GameEventType p_type, params object[] p_params)
    {
        throw new System.NotImplementedException();
    }
}
