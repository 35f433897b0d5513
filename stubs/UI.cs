// Stands in for the Unity engine's UI packages: UnityEvent, Sprite, Image and TextMeshProUGUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        /// <summary>
        /// Only AddListener calls run, as this stub, unlike Unity, has no persistent Inspector
        /// listeners.
        /// </summary>
        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;

        public void SetText(string value) => text = value;
    }
}
