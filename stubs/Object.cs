// Stands in for the Unity engine: UnityEngine.Object with Unity's null comparison, Instantiate and
// Destroy at the end of the frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        private static readonly List<Object> _pendingDestroy = new List<Object>();

        internal bool _destroyed;

        static Object()
        {
            // Creating or first touching any Object runs the load methods then, ignoring their
            // load type, unlike Unity, which runs them during startup at their stage.
            Engine.RunInitializeOnLoadMethods();
        }

        public string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            var aAlive = !ReferenceEquals(a, null) && !a._destroyed;
            var bAlive = !ReferenceEquals(b, null) && !b._destroyed;
            return aAlive || bAlive ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj)
        {
            _pendingDestroy.Add(obj);
        }

        internal static void DestroyPending()
        {
            var pending = _pendingDestroy.ToArray();
            _pendingDestroy.Clear();
            foreach (var obj in pending)
                DestroyNow(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj._destroyed)
                return;
            if (obj is GameObject gameObject)
            {
                foreach (var component in gameObject._components.ToArray())
                    DestroyNow(component);
                foreach (var child in gameObject.transform._children.ToArray())
                    DestroyNow(child.gameObject);
                gameObject.transform.parent?._children.Remove(gameObject.transform);
                gameObject.transform._destroyed = true;
            }
            else if (obj is Component component)
            {
                // Only OnDestroy is sent, unlike Unity, which first sends OnDisable to an enabled
                // component on an active object.
                if (component._awoken)
                    component.InvokeMessage("OnDestroy");
                component.gameObject._components.Remove(component);
            }
            obj._destroyed = true;
        }

        /// <summary>
        /// Copies the original's GameObject with its children and components; references inside the
        /// copied hierarchy point at their copies. The copies awake once parented.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? (original as Component).gameObject;
            var copy = Clone(source, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                    CopySerializedFields(pair.Key, pair.Value, map);
            }
            copy.transform.SetParent(parent);
            copy.SetActive(source.activeSelf);
            return (T)map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            // The copy keeps the source's name, unlike Unity, which appends (Clone) to the top
            // copy's name.
            var copy = new GameObject(source.name);
            copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source._components)
                map[component] = copy.AddComponent(component.GetType());
            foreach (var child in source.transform._children)
            {
                var childCopy = Clone(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform);
                childCopy.SetActive(child.gameObject.activeSelf);
            }
            return copy;
        }

        /// <summary>
        /// Copies the fields Unity serializes: public or [SerializeField], not static, [NonSerialized]
        /// or delegates; [Serializable] classes are copied as new instances.
        /// </summary>
        private static void CopySerializedFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                     BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(field.FieldType) ||
                        !field.IsPublic && !field.IsDefined(typeof(SerializeField)))
                        continue;
                    var value = field.GetValue(source);
                    if (value is Object obj)
                    {
                        field.SetValue(target, map.TryGetValue(obj, out var copy) ? copy : obj);
                    }
                    else if (value == null || value is string || value.GetType().IsValueType)
                    {
                        field.SetValue(target, value);
                    }
                    else if (value.GetType().IsDefined(typeof(SerializableAttribute)))
                    {
                        var copy = Activator.CreateInstance(value.GetType());
                        CopySerializedFields(value, copy, map);
                        field.SetValue(target, copy);
                    }
                }
            }
        }
    }
#pragma warning restore CS0660, CS0661
}
