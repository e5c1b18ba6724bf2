// Stand-in for the Unity engine: the frame loop, messages, coroutines, time, input, random
// numbers and the log. The host calls Engine.Step for each frame. Not the engine itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every line logged through Debug and every exception a message threw, in order.
        /// </summary>
        public static readonly List<string> log = new List<string>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static int frame;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Forgets every scene, object, coroutine and input state, as a fresh start of the game.
        /// </summary>
        public static void Reset()
        {
            foreach (Scene scene in SceneManager.loadedScenes.ToList())
            {
                SceneManager.Unload(scene);
            }
            SceneManager.Reset();
            coroutines.Clear();
            pendingDestroys.Clear();
            log.Clear();
            frame = 0;
            Time.time = 0;
            Input.Reset();
            Physics.Reset();
        }

        /// <summary>
        /// One frame: finished scene loads, Start, FixedUpdate, the physics step, Update,
        /// coroutines, LateUpdate, then the destroys asked for during the frame.
        /// </summary>
        public static void Step()
        {
            frame++;
            SceneManager.CompletePending();
            List<Behaviour> behaviours = ActiveObjects().SelectMany(o => o.components).OfType<Behaviour>().ToList();
            foreach (Behaviour behaviour in behaviours.Where(Running).Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            // FixedUpdate runs exactly once per Step here, before the physics step. Unity runs it
            // zero or more times per frame, as many as its fixed timestep fits into the time
            // passed.
            Broadcast(behaviours, "FixedUpdate");
            Physics.Simulate();
            Broadcast(behaviours, "Update");
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                // Only a destroyed owner stops a coroutine here, so coroutines of a deactivated
                // GameObject keep stepping. Unity stops every coroutine of a MonoBehaviour when
                // its GameObject is deactivated.
                if (!coroutine.done && coroutine.owner && coroutine.steppedFrame < frame && Ready(coroutine))
                {
                    Advance(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done || !c.owner);
            Broadcast(behaviours, "LateUpdate");
            foreach (Object obj in pendingDestroys.ToList())
            {
                DestroyNow(obj);
            }
            pendingDestroys.Clear();
            Input.EndFrame();
            Time.time += Time.deltaTime;
        }

        static bool Running(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void Broadcast(List<Behaviour> behaviours, string message)
        {
            foreach (Behaviour behaviour in behaviours.Where(b => b.started && Running(b)))
            {
                Send(behaviour, message);
            }
        }

        static bool Ready(Coroutine coroutine) => coroutine.waitingFor switch
        {
            WaitForSeconds _ => Time.time >= coroutine.resumeAt - 0.0001f,
            AsyncOperation operation => operation.isDone,
            _ => true,
        };

        internal static void Advance(Coroutine coroutine)
        {
            coroutine.steppedFrame = frame;
            try
            {
                if (coroutine.routine.MoveNext())
                {
                    coroutine.waitingFor = coroutine.routine.Current;
                    if (coroutine.waitingFor is WaitForSeconds wait)
                    {
                        coroutine.resumeAt = Time.time + wait.seconds;
                    }
                }
                else
                {
                    coroutine.done = true;
                }
            }
            catch (Exception e)
            {
                coroutine.done = true;
                LogException(e);
            }
        }

        /// <summary>
        /// Calls a message on the most derived type of the project's that declares it, private
        /// ones included. Returns false when none does; an exception is logged, not thrown.
        /// </summary>
        internal static bool Send(object target, string message, object argument = null)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                }
                messages[(type, message)] = method;
            }
            if (method == null)
            {
                return false;
            }
            try
            {
                ParameterInfo[] parameters = method.GetParameters();
                object[] arguments = parameters.Length == 0 ? null : new[] { argument is string text && parameters[0].ParameterType != typeof(string)
                    ? Convert.ChangeType(text, parameters[0].ParameterType, CultureInfo.InvariantCulture) : argument };
                method.Invoke(target, arguments);
            }
            catch (Exception e)
            {
                LogException(e is TargetInvocationException ? e.InnerException : e);
            }
            return true;
        }

        internal static void LogException(Exception e)
        {
            log.Add(e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        internal static void Wake(Component component)
        {
            if (component.awoken || SceneManager.building != null)
            {
                return;
            }
            component.awoken = true;
            Send(component, "Awake");
            if (component is Behaviour behaviour && behaviour.enabled)
            {
                Send(component, "OnEnable");
            }
        }

        internal static void WakeAll(GameObject root)
        {
            foreach (Component component in Hierarchy(root, true).SelectMany(o => o.components).ToList())
            {
                Wake(component);
            }
        }

        /// <summary>
        /// The object and its children depth first; with activeOnly, only children that are active.
        /// </summary>
        internal static IEnumerable<GameObject> Hierarchy(GameObject root, bool activeOnly = false)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                if (!activeOnly || child.gameObject.activeSelf)
                {
                    foreach (GameObject gameObject in Hierarchy(child.gameObject, activeOnly))
                    {
                        yield return gameObject;
                    }
                }
            }
        }

        /// <summary>
        /// For the host: the components of a type on every active object of the loaded scenes.
        /// </summary>
        public static IEnumerable<T> ActiveObjectsWith<T>() => ActiveObjects().SelectMany(o => o.components).OfType<T>();

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            return SceneManager.loadedScenes.ToList().SelectMany(s => s.roots.ToList())
                .Where(o => o.activeSelf && !o.destroyed).SelectMany(o => Hierarchy(o, true));
        }

        /// <summary>
        /// Destroying here only sets the flags. No OnDisable or OnDestroy is sent, whereas Unity
        /// calls these on the scripts it destroys.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                if (gameObject.transform.parent != null)
                {
                    gameObject.transform.parent.children.Remove(gameObject.transform);
                }
                SceneManager.loadedScenes.ForEach(s => s.roots.Remove(gameObject));
                foreach (GameObject o in Hierarchy(gameObject).ToList())
                {
                    o.destroyed = true;
                    o.components.ForEach(c => c.destroyed = true);
                }
            }
            else if (obj != null)
            {
                obj.destroyed = true;
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed step of 0.02 s a frame, for Update and FixedUpdate alike.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // The text is appended to Engine.log rather than written to a console.
            Engine.log.Add(message?.ToString());
        }

        public static void LogError(object message)
        {
            Engine.log.Add("Error: " + message);
        }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these six keys exist here, numbered from 0. Unity's KeyCode has many more keys,
        /// with other values (Space is 32 there).
        /// </summary>
        Space,
        Q,
        R,
        LeftControl,
        Mouse0,
        Mouse1,
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>
        /// An axis that was never set reads as 0 here, and a set value is returned at once with no
        /// smoothing. Unity throws an ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButtonDown(int button) => pressed.Contains(KeyCode.Mouse0 + button);

        /// <summary>
        /// For the host: an axis keeps its value until set again.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>
        /// For the host: a key going down counts as pressed for the frame that follows.
        /// </summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressed.Add(key);
            }
            else if (!down)
            {
                held.Remove(key);
            }
        }

        internal static void EndFrame()
        {
            pressed.Clear();
        }

        internal static void Reset()
        {
            axes.Clear();
            held.Clear();
            pressed.Clear();
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            // System.Random is used, so a given seed yields a different sequence from the one
            // Unity's generator gives.
            random = new System.Random(seed);
        }

        /// <summary>
        /// Ints: from min up to but not including max.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }
}
