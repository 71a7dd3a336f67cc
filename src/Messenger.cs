/*
 * Listeners of a key are stored as one multicast delegate in _events. Add combines a new handler
 * into it, and Remove takes it out and drops the key when none are left. Broadcast casts the
 * stored delegate to the action type of its arguments before invoking it. The typed overloads only
 * choose which delegate type is checked.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// String-keyed events. Each key holds the listeners of one signature; a listener or broadcast of
/// another signature for the same key throws. A broadcast that nobody listens to does nothing, nor
/// does removing a listener that is not there.
/// </summary>
public static class Messenger
{
    private static Dictionary<string, Delegate> _events = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Action handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Action<T> handler)
    {
        Add(eventType, handler);
    }

    public static void AddListener<T, U>(string eventType, Action<T, U> handler)
    {
        Add(eventType, handler);
    }

    public static void RemoveListener(string eventType, Action handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Action<T> handler)
    {
        Remove(eventType, handler);
    }

    public static void RemoveListener<T, U>(string eventType, Action<T, U> handler)
    {
        Remove(eventType, handler);
    }

    public static void Broadcast(string eventType)
    {
        Action callback = Listeners<Action>(eventType);
        // Invoking the multicast delegate runs listeners in the order they were added, and an
        // exception in one stops the rest.
        if (callback != null)
            callback();
    }

    public static void Broadcast<T>(string eventType, T arg)
    {
        Action<T> callback = Listeners<Action<T>>(eventType);
        if (callback != null)
            callback(arg);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        Action<T, U> callback = Listeners<Action<T, U>>(eventType);
        if (callback != null)
            callback(arg1, arg2);
    }

    /// <summary>
    /// Removes every listener of every key.
    /// </summary>
    public static void Cleanup()
    {
        _events.Clear();
    }

    private static void Add(string eventType, Delegate handler)
    {
        Delegate current;
        _events.TryGetValue(eventType, out current);
        // Exact delegate types are compared, so an Action<int> and an Action<long> on one key
        // clash although both take one argument.
        if (current != null && current.GetType() != handler.GetType())
        {
            throw new InvalidOperationException(string.Format("Messenger: listener {0} for \"{1}\" does not match the listeners {2} already there",
                handler.GetType(), eventType, current.GetType()));
        }
        // Combine with a null current gives the handler itself. Adding the same handler twice
        // keeps both, so a broadcast calls it twice.
        _events[eventType] = Delegate.Combine(current, handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        Delegate current;
        if (!_events.TryGetValue(eventType, out current))
            return;

        // Delegate.Remove takes out only the last occurrence of the handler and gives null once
        // none is left. That drops the key, so a later Add of another signature is allowed.
        current = Delegate.Remove(current, handler);
        if (current == null)
            _events.Remove(eventType);
        else
            _events[eventType] = current;
    }

    private static T Listeners<T>(string eventType) where T : class
    {
        Delegate current;
        if (!_events.TryGetValue(eventType, out current))
            return null;

        T callback = current as T;
        if (callback == null)
        {
            throw new InvalidOperationException(string.Format("Messenger: broadcast {0} for \"{1}\" does not match its listeners {2}",
                typeof(T), eventType, current.GetType()));
        }
        return callback;
    }
}
