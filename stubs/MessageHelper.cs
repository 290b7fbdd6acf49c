// Stand-in for the framework's message bus (MessageHelper): listeners by message name, added and
// removed, and a broadcast that calls each listener of that name with the arguments.
using System;
using System.Collections.Generic;

public static class MessageHelper
{
    static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

    public static void AddListener<T>(string name, Action<T> listener)
    {
        List<Delegate> named;
        if (!listeners.TryGetValue(name, out named))
        {
            listeners[name] = named = new List<Delegate>();
        }
        named.Add(listener);
    }

    public static void RemoveListener<T>(string name, Action<T> listener)
    {
        List<Delegate> named;
        if (listeners.TryGetValue(name, out named))
        {
            named.Remove(listener);
        }
    }

    public static void BroadcastMsg(string name, object[] args)
    {
        List<Delegate> named;
        if (listeners.TryGetValue(name, out named))
        {
            foreach (Delegate listener in named.ToArray())
            {
                listener.DynamicInvoke(args);
            }
        }
    }
}
