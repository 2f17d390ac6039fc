using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An event asset: GameEventListener registers its Listener entries here while enabled, and Raise()
/// answers each registered entry.
/// </summary>
public class GameEvent : ScriptableObject
{
    private readonly List<GameEventListener.Listener> listeners = new List<GameEventListener.Listener>();

    public void Raise()
    {
        // Backwards, so a response that unregisters an entry does not skip the next one.
        for (int i = listeners.Count - 1; i >= 0; i--)
        {
            listeners[i].OnEventRised();
        }
    }

    public void RegisterListener(GameEventListener.Listener listener)
    {
        listeners.Add(listener);
    }

    public void UnregisterListener(GameEventListener.Listener listener)
    {
        listeners.Remove(listener);
    }
}
