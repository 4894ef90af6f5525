using System;
using System.Collections.Generic;

// Base of every event raised through GameEvents.
public class GameEvent
{
}

// The shared event hub: listeners register per event type and Raise calls those of the event's
// type. Destroy drops every listener but those of saves, which push the profile to the server from
// any scene.
public class GameEvents
{
    private static GameEvents _instance;
    public static GameEvents Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameEvents();
            }
            return _instance;
        }
    }

    private readonly Dictionary<Type, List<Delegate>> listeners = new Dictionary<Type, List<Delegate>>();

    // A handler already registered for T is not added twice.
    public void AddListener<T>(Action<T> handler) where T : GameEvent
    {
        List<Delegate> list;
        if (!listeners.TryGetValue(typeof(T), out list))
        {
            list = new List<Delegate>();
            listeners[typeof(T)] = list;
        }
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    public void RemoveListener<T>(Action<T> handler) where T : GameEvent
    {
        List<Delegate> list;
        if (listeners.TryGetValue(typeof(T), out list))
        {
            list.Remove(handler);
        }
    }

    // Calls the listeners registered when the dispatch begins. A listener removed by an earlier
    // one during the dispatch is skipped, and one added during it waits for the next event.
    public void Raise<T>(T evt) where T : GameEvent
    {
        List<Delegate> list;
        if (listeners.TryGetValue(typeof(T), out list))
        {
            foreach (Action<T> handler in list.ToArray())
            {
                if (list.Contains(handler))
                {
                    handler(evt);
                }
            }
        }
    }

    public void Destroy()
    {
        List<Delegate> saves;
        listeners.TryGetValue(typeof(PlayerInfoSavedEvent), out saves);
        listeners.Clear();
        if (saves != null)
        {
            listeners[typeof(PlayerInfoSavedEvent)] = saves;
        }
    }
}
