/*
 * Keeps one combined delegate per message id, so all listeners of an id must share one callback
 * type. A listener of another type is refused with an error. A broadcast whose argument types
 * differ from the registered type logs an error and calls nobody. Add and Remove rebuild the
 * multicast chain, and an id loses its entry when its last listener is removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework
{
    /// <summary>
    /// 消息广播：按 ushort 消息号登记监听，广播时按登记顺序调用（0、1、2 个参数）
    /// </summary>
    public static class BroadcastManager
    {
        /// <summary>
        /// The stored Delegate is the multicast chain for the id, and its runtime type fixes the
        /// argument types for that id.
        /// </summary>
        private static Dictionary<ushort, Delegate> _listeners = new Dictionary<ushort, Delegate>();

        public static void AddListener(ushort id, Callback callback)
        {
            Add(id, callback);
        }

        public static void AddListener<T>(ushort id, Callback<T> callback)
        {
            Add(id, callback);
        }

        public static void AddListener<T1, T2>(ushort id, Callback<T1, T2> callback)
        {
            Add(id, callback);
        }

        public static void RemoveListener(ushort id, Callback callback)
        {
            Remove(id, callback);
        }

        public static void RemoveListener<T>(ushort id, Callback<T> callback)
        {
            Remove(id, callback);
        }

        public static void RemoveListener<T1, T2>(ushort id, Callback<T1, T2> callback)
        {
            Remove(id, callback);
        }

        public static void Broadcast(ushort id)
        {
            Callback callback = Get<Callback>(id);
            if (callback != null)
            {
                // Listeners run in the order they were added; an exception in one stops the rest
                // of the chain.
                callback();
            }
        }

        public static void Broadcast<T>(ushort id, T arg)
        {
            Callback<T> callback = Get<Callback<T>>(id);
            if (callback != null)
            {
                callback(arg);
            }
        }

        public static void Broadcast<T1, T2>(ushort id, T1 arg1, T2 arg2)
        {
            Callback<T1, T2> callback = Get<Callback<T1, T2>>(id);
            if (callback != null)
            {
                callback(arg1, arg2);
            }
        }

        /// <summary>
        /// 清除所有监听
        /// </summary>
        public static void CleanUp()
        {
            _listeners.Clear();
        }

        private static void Add(ushort id, Delegate callback)
        {
            Delegate listeners;
            _listeners.TryGetValue(id, out listeners);
            // A null entry means no listener yet, so any type is accepted. Adding a Callback<bool>
            // to an id that holds a Callback<string> is rejected.
            if (listeners != null && listeners.GetType() != callback.GetType())
            {
                Debug.LogError("BroadcastManager: 消息 " + id + " 的参数类型不一致 " + listeners.GetType() + " / " + callback.GetType());
                return;
            }
            // Combine with a null first argument returns the callback alone. Adding the same
            // method twice registers it twice, so it is called twice per broadcast.
            _listeners[id] = Delegate.Combine(listeners, callback);
        }

        private static void Remove(ushort id, Delegate callback)
        {
            Delegate listeners;
            if (_listeners.TryGetValue(id, out listeners))
            {
                // Remove drops the last matching occurrence; removing a callback that was never
                // added leaves the chain unchanged.
                listeners = Delegate.Remove(listeners, callback);
                // Null means the chain is now empty, so the key is removed rather than kept with a
                // null value.
                if (listeners == null)
                {
                    _listeners.Remove(id);
                }
                else
                {
                    _listeners[id] = listeners;
                }
            }
        }

        /// <summary>
        /// 取得消息的监听；参数类型与登记的不一致时报错
        /// </summary>
        private static T Get<T>(ushort id) where T : class
        {
            Delegate listeners;
            // An id with no listeners passes this check, and the as-cast below then gives null, so
            // the Broadcast does nothing.
            if (_listeners.TryGetValue(id, out listeners) && !(listeners is T))
            {
                Debug.LogError("BroadcastManager: 消息 " + id + " 的参数类型不一致 " + listeners.GetType() + " / " + typeof(T));
                return null;
            }
            return listeners as T;
        }
    }
}
