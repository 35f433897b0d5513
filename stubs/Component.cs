// Stands in for the Unity engine: Component, MonoBehaviour and Transform. Awake and OnDestroy are
// called by name, as Unity calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal bool _awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal void AwakeOnce()
        {
            if (_awoken)
                return;
            _awoken = true;
            // Only Awake is sent here; Unity follows it with OnEnable and sends Start before the
            // first Update, which this stub does not send.
            InvokeMessage("Awake");
        }

        internal void InvokeMessage(string methodName)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public |
                                                         BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> _children = new List<Transform>();

        public Transform parent { get; private set; }

        public void SetParent(Transform newParent)
        {
            parent?._children.Remove(this);
            parent = newParent;
            newParent?._children.Add(this);
            gameObject.AwakeAll();
        }

        public IEnumerator GetEnumerator()
        {
            return _children.GetEnumerator();
        }
    }
}
