// Stands in for the Unity engine: the player loop, a tree of systems that the engine runs every frame
// and that UniTask extends with its runners.
using System;
using System.Linq;

namespace UnityEngine.LowLevel
{
    public struct PlayerLoopSystem
    {
        public delegate void UpdateFunction();

        public Type type;
        public PlayerLoopSystem[] subSystemList;
        public UpdateFunction updateDelegate;
    }

    public class PlayerLoop
    {
        /// <summary>
        /// Each phase starts empty, unlike Unity, whose phases hold the engine's own systems, so a
        /// frame runs only what gets inserted.
        /// </summary>
        private static PlayerLoopSystem _current = new PlayerLoopSystem
        {
            subSystemList = new[]
            {
                typeof(UnityEngine.PlayerLoop.Initialization), typeof(UnityEngine.PlayerLoop.EarlyUpdate),
                typeof(UnityEngine.PlayerLoop.FixedUpdate), typeof(UnityEngine.PlayerLoop.PreUpdate),
                typeof(UnityEngine.PlayerLoop.Update), typeof(UnityEngine.PlayerLoop.PreLateUpdate),
                typeof(UnityEngine.PlayerLoop.PostLateUpdate)
            }.Select(t => new PlayerLoopSystem { type = t, subSystemList = new PlayerLoopSystem[0] }).ToArray()
        };

        public static PlayerLoopSystem GetCurrentPlayerLoop()
        {
            return _current;
        }

        public static void SetPlayerLoop(PlayerLoopSystem loop)
        {
            _current = loop;
        }
    }
}

namespace UnityEngine.PlayerLoop
{
    public struct Initialization { }
    public struct EarlyUpdate { }
    public struct FixedUpdate { }
    public struct PreUpdate { }
    public struct Update { }
    public struct PreLateUpdate { }
    public struct PostLateUpdate { }
}
