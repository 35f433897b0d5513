// Stands in for the Unity engine: the frame loop that a host drives, run-on-load methods, Time,
// Application and Debug.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.LowLevel;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: each RunFrame advances Time, runs every system of the player
    /// loop in order, then carries out the pending Destroy calls.
    /// </summary>
    public static class Engine
    {
        public static void RunFrame(float deltaSeconds)
        {
            Time.frameCount++;
            Time.deltaTime = Time.unscaledDeltaTime = deltaSeconds;
            Time.time += deltaSeconds;
            Run(LowLevel.PlayerLoop.GetCurrentPlayerLoop());
            Object.DestroyPending();
        }

        private static void Run(PlayerLoopSystem system)
        {
            system.updateDelegate?.Invoke();
            foreach (var subSystem in system.subSystemList ?? Array.Empty<PlayerLoopSystem>())
                Run(subSystem);
        }

        /// <summary>
        /// Runs the [RuntimeInitializeOnLoadMethod] methods of every assembly built against the engine,
        /// before any scene object exists.
        /// </summary>
        internal static void RunInitializeOnLoadMethods()
        {
            var engineName = typeof(Engine).Assembly.GetName().Name;
            var seen = new HashSet<string>();
            var pending = new Stack<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (pending.Count > 0)
            {
                var assembly = pending.Pop();
                var references = assembly.GetReferencedAssemblies();
                if (!seen.Add(assembly.FullName) || references.All(r => r.Name != engineName))
                    continue;
                foreach (var reference in references)
                    pending.Push(Assembly.Load(reference));
                foreach (var method in assembly.GetTypes().SelectMany(t => t.GetMethods(
                             BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                {
                    if (method.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)))
                        method.Invoke(null, null);
                }
            }
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
    }

    public static class Application
    {
        public static string dataPath => AppContext.BaseDirectory;
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine($"{LogType.Warning}: {message}");
        public static void LogError(object message) => Console.WriteLine($"{LogType.Error}: {message}");
        public static void LogAssertion(object message) => Console.WriteLine($"{LogType.Assert}: {message}");
        public static void LogException(Exception exception) => Console.WriteLine($"{LogType.Exception}: {exception}");
    }
}
