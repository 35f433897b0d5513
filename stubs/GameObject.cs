// Stands in for the Unity engine: a GameObject holding components and a transform; components awake
// once it is active in the hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // The transform stays out of the component list, so GetComponent<Transform>() gives
            // null here, unlike Unity, which returns it.
            transform = new Transform { gameObject = this };
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            AwakeAll();
        }

        internal void AwakeAll()
        {
            if (!activeInHierarchy)
                return;
            foreach (var component in _components.ToArray())
                component.AwakeOnce();
            foreach (var child in transform._children.ToArray())
                child.gameObject.AwakeAll();
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            _components.Add(component);
            if (activeInHierarchy)
                component.AwakeOnce();
            return component;
        }
    }
}
