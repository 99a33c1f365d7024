// Stand-in for the Unity engine: the base of every engine object, with prefab cloning and
// destruction at the end of the frame. Written from the game's calls, not from Unity's source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Marks a private field as serialized, so a clone copies it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Object
    {
        string objectName;
        internal bool destroyed;

        /// <summary>
        /// A component goes by its game object's name.
        /// </summary>
        public string name
        {
            get => this is Component c ? c.gameObject.name : objectName;
            set => objectName = value;
        }

        /// <summary>
        /// A destroyed object compares equal to null, as the game's null checks expect.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }
        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, null, parent);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, position, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, position, parent);
        }

        /// <summary>
        /// Takes the object out at the end of the frame; a GameObject goes with its children.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.toDestroy.Add(obj);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : (GameObject)target;
            while (go.transform.parent != null)
                go = go.transform.parent.gameObject;
            go.keepOnLoad = true;
        }
        /// <summary>
        /// The first component of type T on an object active in the hierarchy.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var root in Engine.roots)
            {
                var found = root.activeSelf ? root.GetComponentInChildren<T>() : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        static T Clone<T>(T original, Vector3? position, Transform parent) where T : Object
        {
            var source = original is Component c ? c.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, from.GetType(), map);
            }
            if (parent != null)
                copy.transform.parent = parent;
            if (position.HasValue)
                copy.transform.position = position.Value;
            copy.active = source.active;
            Engine.Awaken(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.active = false;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.position = source.transform.position;
            foreach (var component in source.components)
            {
                if (!(component is Transform))
                    map[component] = copy.AddComponent(component.GetType());
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.active = child.gameObject.active;
                childCopy.transform.parent = copy.transform;
            }
            return copy;
        }

        /// <summary>
        /// Copies public and [SerializeField] fields declared below Component.
        /// </summary>
        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
                }
            }
        }

        /// <summary>
        /// References into the cloned tree point at the clone's own; serializable values are copied
        /// deeply.
        /// </summary>
        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null)
                return null;
            if (value is Object o)
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (type.IsPrimitive || type.IsEnum || value is string)
                return value;
            if (value is Array array)
            {
                var elementType = type.GetElementType();
                var copy = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), elementType, map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(type);
                var elementType = type.GetGenericArguments()[0];
                foreach (var item in list)
                    copy.Add(CopyValue(item, elementType, map));
                return copy;
            }
            if (!type.IsSerializable)
                return value;
            // A boxed struct is already a copy; a class gets a fresh instance.
            var result = type.IsValueType ? value : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, result, type, map);
            return result;
        }
    }
}
