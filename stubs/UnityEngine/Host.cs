// Stand-in for the engine's own part, which has no API: it runs frames, sends pause, resume and
// quit to every behaviour, and builds a scene by name. Scenes are engine data and are not written:
// the example and the tests give each scene name the code that builds its objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        internal static AsyncOperation loading;
        internal static string lastOpenedUrl;
        internal static int frameCount;

        /// <summary>The code that builds each scene's objects, by scene name.</summary>
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static string LastOpenedUrl { get { return lastOpenedUrl; } }
        public static bool HasQuit { get; private set; }

        /// <summary>Forgets every object, scene, setting read and clock, as a new start does.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) Object.Destroy(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            scenes.Clear();
            loading = null;
            lastOpenedUrl = null;
            HasQuit = false;
            Input.mouseDown = false;
            Time.deltaTime = 0;
            Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            PlayerPrefs.Forget();
        }

        /// <summary>The mouse's first button goes down in the next frame.</summary>
        public static void Click() { Input.mouseDown = true; }

        /// <summary>Runs one frame: a scene load allowed to activate, every pending Start, every
        /// Update, then every coroutine's next step.</summary>
        public static void Frame(float delta)
        {
            frameCount++;
            Time.deltaTime = delta * Time.timeScale;
            Time.realtimeSinceStartup += delta;

            if (loading != null && loading.allowSceneActivation)
            {
                var operation = loading;
                loading = null;
                foreach (var go in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                {
                    Object.Destroy(go);
                }
                Debug.Log("[engine] scene " + operation.sceneName + " loaded");
                if (scenes.TryGetValue(operation.sceneName, out var build)) build();
                operation.isDone = true;
            }

            bool started = true;
            while (started)
            {
                started = false;
                foreach (var behaviour in behaviours.ToList().Where(b => b.Runs && b.awoken && !b.started))
                {
                    behaviour.started = true;
                    started = true;
                    behaviour.Call("Start");
                }
            }
            foreach (var behaviour in behaviours.ToList().Where(b => b.started))
            {
                if (behaviour.Runs) behaviour.Call("Update");
            }
            foreach (var routine in coroutines.ToList())
            {
                if (!routine.Key || !routine.Key.gameObject.activeInHierarchy || !routine.Value.MoveNext())
                {
                    coroutines.Remove(routine);
                }
            }
            Input.mouseDown = false;
        }

        /// <summary>Runs frames of the given delta until the condition holds, waiting a little real
        /// time between frames for answers from the network; false if it never held.</summary>
        public static bool RunUntil(Func<bool> condition, float delta = 0.1f, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame(delta);
                Thread.Sleep(2);
            }
            return condition();
        }

        public static void Pause(bool pause) { Send("OnApplicationPause", pause); }

        public static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            Send("OnApplicationQuit");
        }

        static void Send(string method, params object[] args)
        {
            foreach (var behaviour in behaviours.ToList().Where(b => b.gameObject.activeInHierarchy))
            {
                behaviour.Call(method, args);
            }
        }

        /// <summary>Calls a script's method; an exception it throws comes out as itself.</summary>
        internal static void Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
