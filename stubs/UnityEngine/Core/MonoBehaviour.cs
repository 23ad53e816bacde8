// Unity stand-in: UnityEngine.MonoBehaviour (messages found by reflection, coroutines, Invoke by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Tracks each script's Awake, enabled and Start state, and runs coroutines and Invoke calls
    /// through PlayerLoop's shared lists. Unlike Unity, a coroutine can only be stopped by method
    /// name or all at once here, because StopCoroutine has no overload that takes a Coroutine or an
    /// IEnumerator.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_On;
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        Messages m_Messages;

        internal Messages messages
        {
            get { return m_Messages ?? (m_Messages = Messages.For(GetType())); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Begin(routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, 1);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)Call(m, value);
            return routine == null ? null : Begin(routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (c.m_Name == methodName)
                    c.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                c.Stop();
        }

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            PlayerLoop.s_Invokes.RemoveAll(i => i.target == this);
        }

        public void CancelInvoke(string methodName)
        {
            PlayerLoop.s_Invokes.RemoveAll(i => i.target == this && i.method.Name == methodName);
        }

        internal Coroutine Begin(IEnumerator routine, string name)
        {
            if (m_GameObject.m_IsAsset || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + this.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(routine, this, name);
            m_Coroutines.Add(c);
            PlayerLoop.s_Coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal override void Refresh()
        {
            if (m_Destroyed || m_GameObject.m_IsAsset)
                return;
            bool active = m_GameObject.activeInHierarchy;
            if (active && !m_Awoken)
            {
                m_Awoken = true;
                Send(messages.Awake, null);
                if (m_Destroyed)
                    return;
                active = m_GameObject.activeInHierarchy;
            }
            bool on = active && m_Enabled;
            if (on && !m_On)
            {
                m_On = true;
                if (!m_Started)
                    PlayerLoop.s_PendingStart.Add(this);
                Send(messages.OnEnable, null);
            }
            else if (!on && m_On)
            {
                m_On = false;
                Send(messages.OnDisable, null);
            }
            if (!active)
                StopAllCoroutines();
        }

        internal override void OnDestroying()
        {
            if (m_On)
            {
                m_On = false;
                Send(messages.OnDisable, null);
            }
            StopAllCoroutines();
            CancelInvoke();
            if (m_Awoken)
                Send(messages.OnDestroy, null);
        }

        // A script's exception is logged and the loop goes on, as in Unity.
        internal void Send(MethodInfo message, object arg)
        {
            if (message != null)
                Call(message, arg);
        }

        object Call(MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }
    }

    // The messages a script type answers, looked up once per type (private ones and those of base classes too).
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

        internal MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
        internal MethodInfo OnApplicationPause, OnApplicationFocus, OnApplicationQuit, OnPostRender;

        internal static Messages For(Type t)
        {
            Messages m;
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue(t, out m))
                {
                    m = new Messages();
                    m.Awake = Find(t, "Awake", 0);
                    m.OnEnable = Find(t, "OnEnable", 0);
                    m.Start = Find(t, "Start", 0);
                    m.Update = Find(t, "Update", 0);
                    m.LateUpdate = Find(t, "LateUpdate", 0);
                    m.FixedUpdate = Find(t, "FixedUpdate", 0);
                    m.OnDisable = Find(t, "OnDisable", 0);
                    m.OnDestroy = Find(t, "OnDestroy", 0);
                    m.OnApplicationPause = Find(t, "OnApplicationPause", 1);
                    m.OnApplicationFocus = Find(t, "OnApplicationFocus", 1);
                    m.OnApplicationQuit = Find(t, "OnApplicationQuit", 0);
                    m.OnPostRender = Find(t, "OnPostRender", 0);
                    s_Cache.Add(t, m);
                }
            }
            return m;
        }

        // The most derived instance method of that name with at most maxParameters parameters.
        internal static MethodInfo Find(Type t, string name, int maxParameters)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= maxParameters && !m.ContainsGenericParameters)
                        return m;
                }
            }
            return null;
        }
    }
}
