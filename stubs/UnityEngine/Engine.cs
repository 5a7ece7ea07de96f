// Stand-in for the Unity engine: the frame loop, coroutines, scene loading and time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the frames. The player and the tests register the scenes and call Frame.
    /// </summary>
    public static class Engine
    {
        public static double step = 1.0 / 60;
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static double clock;
        internal static double unscaledClock;
        // The objects in the scene, oldest first.
        public static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<KeyValuePair<GameObject, double>> toDestroy = new List<KeyValuePair<GameObject, double>>();
        internal static string sceneToLoad;

        /// <summary>
        /// One frame: the input, Awake and Start where due, Update, the coroutines, the Destroy
        /// calls that are due, then a scene load asked for during the frame.
        /// </summary>
        public static void Frame(Action input = null)
        {
            Time.unscaledDeltaTime = (float)step;
            Time.deltaTime = (float)(step * Time.timeScale);
            clock += step * Time.timeScale;
            unscaledClock += step;
            Time.time = (float)clock;
            if (input != null)
            {
                input();
            }
            Input.NextFrame();
            AwakeNew();
            var behaviours = objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(b => b != null && b.gameObject.activeInHierarchy))
            {
                Call(behaviour, "Update");
            }
            foreach (var coroutine in coroutines.ToList())
            {
                coroutine.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var due in toDestroy.Where(d => d.Value <= clock).ToList())
            {
                toDestroy.Remove(due);
                Kill(due.Key);
            }
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                Load(scene);
            }
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad and builds the named scene.
        /// </summary>
        public static void Load(string scene)
        {
            foreach (var go in objects.Where(go => !Root(go).keep).ToList())
            {
                Kill(go);
            }
            Application.loadedLevelName = scene;
            scenes[scene]();
            AwakeNew();
        }

        /// <summary>
        /// Empties the scene, kept objects too, and starts time again; the tests call it first.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList())
            {
                Kill(go);
            }
            coroutines.Clear();
            toDestroy.Clear();
            sceneToLoad = null;
            clock = 0;
            Time.timeScale = 1;
            Application.quit = false;
            Input.mouseHeld = false;
            Input.escapeHeld = false;
        }

        internal static void AwakeNew()
        {
            while (toAwake.Count > 0)
            {
                var behaviour = toAwake[0];
                toAwake.RemoveAt(0);
                Call(behaviour, "Awake");
            }
        }

        private static GameObject Root(GameObject go)
        {
            return go.transform.parent == null ? go : Root(go.transform.parent.gameObject);
        }

        private static void Kill(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            foreach (Transform child in go.transform)
            {
                Kill(child.gameObject);
            }
            go.transform.parent = null;
            go.destroyed = true;
            go.components.ForEach(c => c.destroyed = true);
            objects.Remove(go);
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (info == null || behaviour == null)
            {
                return;
            }
            try
            {
                info.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        private double resumeAt;
        private Coroutine waitFor;

        internal void Step()
        {
            if (done || owner == null)
            {
                done = true;
                return;
            }
            if ((waitFor != null && !waitFor.done) || Engine.clock < resumeAt)
            {
                return;
            }
            waitFor = null;
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                done = true;
            }
            if (done)
            {
                return;
            }
            // A plain yield, null among them, waits for the next frame.
            resumeAt = Engine.clock + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            waitFor = routine.Current as Coroutine;
        }
    }

    public static class Application
    {
        public static string loadedLevelName = string.Empty;
        // Files the program writes go next to it.
        public static string persistentDataPath = AppContext.BaseDirectory;
        // Set by Quit; the player ends when it sees it.
        public static bool quit;

        /// <summary>
        /// Takes effect at the end of the frame, as in Unity.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.sceneToLoad = name;
        }

        public static void Quit()
        {
            quit = true;
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float time;
        public static float timeScale = 1;
    }
}
