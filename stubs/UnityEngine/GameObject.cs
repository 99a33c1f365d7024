// Stand-in for the Unity engine: game objects, their components and transforms, and the
// behaviours whose messages the engine sends. Written from the game's calls, not from Unity's source.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal bool active = true;
        internal bool keepOnLoad;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get => active; }
        public bool activeInHierarchy
        {
            get => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Activating an object wakes the behaviours that become active in the hierarchy.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value)
                Engine.Awaken(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T found)
                    return found;
            }
            return default;
        }
        /// <summary>
        /// This object first, then its active children depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (var child in transform.children)
            {
                if (!child.gameObject.active)
                    continue;
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }
        internal Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.behaviours.Add(b);
                if (activeInHierarchy)
                    Engine.Awaken(this);
            }
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get => gameObject.transform; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// The world position; children keep their own.
        /// </summary>
        public Vector3 position { get; set; }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                else
                    Engine.roots.Remove(gameObject);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
                else
                    Engine.roots.Add(gameObject);
            }
        }
    }

    /// <summary>
    /// Awake, Start, Update and LateUpdate are found by name, as the engine finds them.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs to the first yield now; `null` resumes next frame, WaitUntil once it holds.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var co = new Engine.Coroutine { owner = this, routine = routine, frame = Time.frameCount };
            if (co.routine.MoveNext())
                Engine.coroutines.Add(co);
        }
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, time = Time.time + time });
        }
    }
}
