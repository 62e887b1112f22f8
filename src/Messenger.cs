/*
 * Keeps one multicast delegate per event name in a shared static table. The AddListener overloads
 * combine handlers into it, and the RemoveListener overloads take them out, dropping the key once
 * it is empty. The Broadcast overloads look the entry up and invoke it with their arguments. The
 * first handler registered under a name fixes that name's delegate type, so adding a handler of
 * another type, or broadcasting with another argument list, throws.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Types are matched exactly, so Callback&lt;int&gt; and Callback&lt;long&gt; count as different
/// signatures for the same event name.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

/// <summary>
/// Global string-keyed event bus. Listeners stay registered across scene loads until their owner
/// removes them or Cleanup (from MessengerHelper on destroy/quit) clears them. A broadcast nobody
/// listens to does nothing.
/// </summary>
public static class Messenger
{
    /// <summary>
    /// Each value is the combined delegate of every handler for that name, in the order they were
    /// added.
    /// </summary>
    public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void Cleanup()
    {
        eventTable.Clear();
    }

    static void OnListenerAdding(string eventType, Delegate listener)
    {
        Delegate d;
        // Only a non-null existing entry is checked, so the first handler fixes the type, and a
        // mismatch throws before the table changes.
        if (eventTable.TryGetValue(eventType, out d) && d != null && d.GetType() != listener.GetType())
        {
            throw new Exception("Listener for " + eventType + " has type " + listener.GetType().Name + ", registered listeners have " + d.GetType().Name);
        }
        // Combining with a null d yields listener itself, and adding the same handler twice makes
        // it run twice per broadcast.
        eventTable[eventType] = Delegate.Combine(d, listener);
    }

    static void OnListenerRemoving(string eventType, Delegate listener)
    {
        Delegate d;
        if (eventTable.TryGetValue(eventType, out d))
        {
            // Remove takes out the last matching occurrence, and a handler that was never added
            // leaves d as it was.
            d = Delegate.Remove(d, listener);
            if (d == null)
            {
                // Dropping the empty key lets a later handler of a different type register under
                // the same name.
                eventTable.Remove(eventType);
            }
            else
            {
                eventTable[eventType] = d;
            }
        }
    }

    static T OnBroadcasting<T>(string eventType) where T : Delegate
    {
        Delegate d;
        if (!eventTable.TryGetValue(eventType, out d) || d == null)
        {
            return null;
        }
        // The cast needs the exact registered delegate type, so broadcasting with other argument
        // types throws rather than silently skipping.
        T callback = d as T;
        if (callback == null)
        {
            throw new Exception("Broadcast of " + eventType + " as " + typeof(T).Name + ", listeners have " + d.GetType().Name);
        }
        return callback;
    }

    public static void AddListener(string eventType, Callback handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T>(string eventType, Callback<T> handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T, U>(string eventType, Callback<T, U> handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler)
    {
        OnListenerAdding(eventType, handler);
    }

    public static void RemoveListener(string eventType, Callback handler)
    {
        OnListenerRemoving(eventType, handler);
    }

    public static void RemoveListener<T>(string eventType, Callback<T> handler)
    {
        OnListenerRemoving(eventType, handler);
    }

    public static void Broadcast(string eventType)
    {
        // The delegate is fetched once, and since delegates are immutable, handlers added or
        // removed while it runs only count from the next broadcast. A throwing handler stops the
        // remaining ones and the exception reaches the caller.
        OnBroadcasting<Callback>(eventType)?.Invoke();
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        OnBroadcasting<Callback<T>>(eventType)?.Invoke(arg1);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        OnBroadcasting<Callback<T, U>>(eventType)?.Invoke(arg1, arg2);
    }

    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3)
    {
        OnBroadcasting<Callback<T, U, V>>(eventType)?.Invoke(arg1, arg2, arg3);
    }
}
