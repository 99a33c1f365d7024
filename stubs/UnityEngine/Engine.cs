// Stand-in for the Unity engine: the frame loop that the host runs, time, input from keys the host
// presses, the log and quitting. Written from the game's calls, not from Unity's source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it runs frames and can clear the whole world.
    /// </summary>
    public static class Engine
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public int frame;
        }
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
        }

        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> toDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// One frame of 1/60 s: Start for new behaviours, Update, coroutines and invokes, LateUpdate,
        /// then destruction and a pending scene load.
        /// </summary>
        public static void Frame()
        {
            foreach (var b in Live())
            {
                if (!b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (var b in Live())
            {
                if (b.started)
                    Send(b, "Update");
            }
            foreach (var co in coroutines.ToArray())
            {
                if (co.frame == Time.frameCount)
                    continue;
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (co.routine.Current is WaitUntil wait && !wait.predicate())
                    continue;
                if (!co.routine.MoveNext())
                    coroutines.Remove(co);
            }
            foreach (var i in invokes.ToArray())
            {
                if (Time.time < i.time)
                    continue;
                invokes.Remove(i);
                if (i.owner != null)
                    Send(i.owner, i.method);
            }
            foreach (var b in Live())
            {
                if (b.started)
                    Send(b, "LateUpdate");
            }
            Input.EndFrame();
            DestroyPending();
            SceneManager.LoadPending();
            Time.frameCount++;
        }

        /// <summary>
        /// Takes every object out, kept ones too, and starts time again; scenes stay registered.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in roots.ToArray())
                DestroyNow(root);
            toDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            Input.EndFrame();
            Input.held.Clear();
            Time.frameCount = 0;
            Application.QuitRequested = false;
        }

        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
            foreach (var child in go.transform.children.ToArray())
                Awaken(child.gameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (var c in go.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour b)
                        behaviours.Remove(b);
                }
                go.transform.parent = null;
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour b)
                    behaviours.Remove(b);
            }
            obj.destroyed = true;
        }

        static void DestroyPending()
        {
            var list = toDestroy.ToArray();
            toDestroy.Clear();
            foreach (var obj in list)
                DestroyNow(obj);
        }

        static List<MonoBehaviour> Live()
        {
            return behaviours.FindAll(b => b.awoken && b.gameObject.activeInHierarchy);
        }

        static void Send(MonoBehaviour b, string message)
        {
            if (b.destroyed)
                return;
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = b.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = method;
            }
            method?.Invoke(b, null);
        }
    }

    public static class Time
    {
        internal static int frameCount;
        public static float deltaTime { get => 1f / 60; }
        public static float time { get => frameCount / 60f; }
    }

    public enum KeyCode
    {
        Space,
        Escape,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    /// <summary>
    /// Keys are pressed and released by the host.
    /// </summary>
    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static void Press(KeyCode key)
        {
            if (held.Add(key))
                down.Add(key);
        }
        public static void Release(KeyCode key)
        {
            held.Remove(key);
        }
        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }
        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal")
                return (held.Contains(KeyCode.RightArrow) ? 1 : 0) - (held.Contains(KeyCode.LeftArrow) ? 1 : 0);
            if (axisName == "Vertical")
                return (held.Contains(KeyCode.UpArrow) ? 1 : 0) - (held.Contains(KeyCode.DownArrow) ? 1 : 0);
            return 0;
        }
        internal static void EndFrame()
        {
            down.Clear();
        }
    }

    public class WaitUntil
    {
        internal Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Set by Quit; the host ends its loop on it.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        public static void Quit()
        {
            QuitRequested = true;
        }
    }
}
