/*
 * Queues each direct child for Destroy; the children stay in place until the frame ends.
 */
using UnityEngine;

namespace Architecture
{
    public static class TransformExtensions
    {
        public static void DestroyChildren(this Transform transform)
        {
            foreach (Transform child in transform)
                Object.Destroy(child.gameObject);
        }
    }
}
