// Stand-in for the Unity engine: the player loop, scenes and the host side that drives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The engine's part that the start and the tests drive: frames, held keys, scenes and prefabs.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(GameObject target, float time)> destroys = new List<(GameObject, float)>();
        internal static string pendingScene;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frameCount = 0;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wake;
        }

        public static IReadOnlyList<GameObject> sceneObjects { get { return objects; } }
        public static string sceneName { get; private set; }

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>
        /// Unloads every scene object and builds the named scene, as opening it does.
        /// </summary>
        public static void Load(string name)
        {
            pendingScene = null;
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject gameObject in objects.ToArray())
            {
                gameObject.destroyed = true;
                gameObject.inScene = false;
            }
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            destroys.Clear();
            sceneName = name;
            scenes[name]();
        }

        /// <summary>
        /// Keeps a prefab and its children out of the scene: no updates, no physics, not found.
        /// </summary>
        public static void KeepOutOfScene(GameObject prefab) { Remove(prefab, false); }

        // Holds these keys for the coming frames, each pressed on the first of them
        public static void Hold(params KeyCode[] keys)
        {
            Input.held = new HashSet<KeyCode>(keys);
            Input.fresh = new HashSet<KeyCode>(keys);
        }

        public static void DrawGizmos(GameObject selected)
        {
            foreach (Component component in selected.components.ToArray())
            {
                if (component is MonoBehaviour behaviour) Send(behaviour, "OnDrawGizmosSelected");
            }
        }

        /// <summary>
        /// One frame of 0.02 s: Start, FixedUpdate, physics, Update, coroutines and Invoke calls,
        /// LateUpdate, pending destroys, then a pending scene load.
        /// </summary>
        public static void RunFrame()
        {
            Time.time = frameCount++ * Time.deltaTime;
            // Behaviours created during another's Start are appended and started in this same pass
            for (int i = 0; i < behaviours.Count; i++)
            {
                if (!behaviours[i].started && IsRunning(behaviours[i]))
                {
                    behaviours[i].started = true;
                    Send(behaviours[i], "Start");
                }
            }
            Broadcast("FixedUpdate");
            Physics2D.Step();
            Broadcast("Update");
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.owner.gameObject.inScene || !routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (IsDue(routine.wake) && !Step(routine))
                {
                    routines.Remove(routine);
                }
            }
            Broadcast("LateUpdate");
            foreach ((GameObject target, float time) destroy in destroys.ToArray())
            {
                if (IsDue(destroy.time))
                {
                    destroys.Remove(destroy);
                    destroy.target.transform.SetParent(null);
                    Remove(destroy.target, true);
                }
            }
            Input.fresh.Clear();
            if (pendingScene != null) Load(pendingScene);
        }

        // Due on the first frame whose time reaches it
        static bool IsDue(float time) { return time <= Time.time + Time.deltaTime / 2; }

        static void Remove(GameObject gameObject, bool destroy)
        {
            objects.Remove(gameObject);
            behaviours.RemoveAll(behaviour => ReferenceEquals(behaviour.gameObject, gameObject));
            gameObject.inScene = false;
            gameObject.destroyed = destroy;
            foreach (Transform child in gameObject.transform.children)
            {
                Remove(child.gameObject, destroy);
            }
        }

        static bool IsRunning(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.inScene && behaviour.gameObject.activeInHierarchy;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.started && IsRunning(behaviour)) Send(behaviour, message);
            }
        }

        // Sends a message to every behaviour of a running object, disabled ones included, as the engine does
        internal static void SendToObject(GameObject gameObject, string message, object argument)
        {
            if (!gameObject.inScene || !gameObject.activeInHierarchy) return;
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour) Send(behaviour, message, argument);
            }
        }

        // Messages are methods found by name, private ones included
        internal static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(type, message)] = method;
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            if (Step(routine)) routines.Add(routine);
        }

        // Runs the routine to its next yield: null waits a frame, WaitForSeconds its time
        static bool Step(Routine routine)
        {
            if (!routine.body.MoveNext()) return false;
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.wake = Time.time + (wait != null ? wait.seconds : Time.deltaTime);
            return true;
        }
    }
}
