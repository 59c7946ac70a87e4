// Stand-in for the Unity engine's frame loop: Start once and Update each frame for every
// MonoBehaviour of an active GameObject, and a main-thread SynchronizationContext whose posted
// callbacks run each frame. A host (the Player, the tests) drives it from one thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static bool quit;
        private static readonly MainThreadContext context = new MainThreadContext();

        public static IEnumerable<GameObject> Roots => GameObject.all.Where(g => g.transform.parent == null).ToList();

        /// <summary>
        /// Runs frames, about sixty a second, for this many milliseconds (and at least as many
        /// frames as that makes on a machine that keeps up) or until Quit.
        /// </summary>
        public static void Run(int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            int frames = 0;
            do
            {
                Frame();
                Thread.Sleep(16);
                frames++;
            } while ((watch.ElapsedMilliseconds < milliseconds || frames * 16 < milliseconds) && !quit);
        }

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            context.RunPosted();
            foreach (MonoBehaviour behaviour in GameObject.all.Where(g => g.activeInHierarchy)
                         .SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList())
            {
                if (behaviour.gameObject == null) continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
                Call(behaviour, "Update");
            }
        }

        /// <summary>
        /// Destroys every GameObject and drops what was posted, for a host that starts again.
        /// </summary>
        public static void Reset()
        {
            GameObject.all.ToList().ForEach(Object.Destroy);
            context.RunPosted(false);
            quit = false;
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            try
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private class MainThreadContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback callback, object state)
            {
                posted.Enqueue((callback, state));
            }

            public override void Send(SendOrPostCallback callback, object state)
            {
                callback(state);
            }

            internal void RunPosted(bool run = true)
            {
                for (int count = posted.Count; count > 0 && posted.TryDequeue(out (SendOrPostCallback callback, object state) item); count--)
                {
                    try
                    {
                        if (run) item.callback(item.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
            }
        }
    }
}
