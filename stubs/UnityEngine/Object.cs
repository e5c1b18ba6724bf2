// Stand-in for the Unity engine: objects, game objects, components and Instantiate, written from
// what this project's scripts and its Arena host call. Not the engine itself; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // The engine's null rules: a destroyed object equals null and tests false.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject gameObject)
            {
                return (T)(Object)Clone(gameObject, null);
            }
            // A component copied this way gets no GameObject of its own. Unity's Instantiate of a
            // component clones its whole GameObject and returns the matching component of the
            // clone.
            T copy = (T)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance));
            copy.name = original.name + "(Clone)";
            Engine.Send(copy, "Awake");
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, position, rotation);
        }

        /// <summary>
        /// instantiateInWorldSpace is ignored, and the copy always keeps the original's local
        /// position and rotation under the parent. Unity keeps the original's world position and
        /// rotation when this argument is true.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone(original, parent);
        }

        /// <summary>
        /// A destroyed component stays in its GameObject's component list, so GetComponent can
        /// still return it, though it compares equal to null. Unity removes it from the GameObject.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.pendingDestroys.Add(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.ActiveObjects().SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }

        static GameObject Clone(GameObject original, Transform parent, Vector3? position = null, Quaternion? rotation = null)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneHierarchy(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            if (parent != null)
            {
                copy.transform.SetParent(parent, false);
            }
            else
            {
                SceneManager.Target().roots.Add(copy);
                copy.transform.position = position ?? original.transform.localPosition;
                copy.transform.rotation = rotation ?? original.transform.localRotation;
            }
            Engine.WakeAll(copy);
            return copy;
        }

        static GameObject CloneHierarchy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform);
            copy.activeSelf = original.activeSelf;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in original.transform.children)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        // Copies what the engine serializes: the project's public and [SerializeField] fields of
        // plain, object, array and list types, and every field of the stand-in's own components.
        // References into the copied hierarchy are pointed at the copies.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Object) && type != typeof(ScriptableObject); type = type.BaseType)
            {
                bool standIn = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    Type t = field.FieldType;
                    // A field of a plain C# class that is neither a string, a list, an array nor
                    // an Object is not copied, so the copy keeps its own initial value. Such
                    // elements inside a list or array are shared, not duplicated. Unity serializes
                    // [Serializable] classes, so its clones get their own copies.
                    bool plain = t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
                        || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
                    if ((standIn || serialized) && plain && !field.IsNotSerialized)
                    {
                        field.SetValue(to, CopyValue(field.GetValue(from), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            T instance = new T();
            instance.name = typeof(T).Name;
            Engine.Send(instance, "Awake");
            return instance;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; internal set; } = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name) : this(name, false)
        {
            SceneManager.Target().roots.Add(this);
        }

        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            Transform t = rectTransform ? new RectTransform() : new Transform();
            t.gameObject = this;
            components.Add(t);
        }

        /// <summary>
        /// For the host: a UI object whose transform is a RectTransform, in the scene being built.
        /// </summary>
        public static GameObject CreateUI(string name)
        {
            var gameObject = new GameObject(name, true);
            SceneManager.Target().roots.Add(gameObject);
            return gameObject;
        }

        /// <summary>
        /// For the host: a prefab asset, in no scene, so its scripts never run.
        /// </summary>
        public static GameObject CreatePrefab(string name) => new GameObject(name, false);

        internal Scene sceneOfRoot => transform.parent != null ? transform.parent.gameObject.sceneOfRoot
            : SceneManager.loadedScenes.FirstOrDefault(s => s.roots.Contains(this));

        public bool activeInHierarchy => !destroyed && activeSelf
            && (transform.parent != null ? transform.parent.gameObject.activeInHierarchy : sceneOfRoot != null);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy)
            {
                if (value)
                {
                    // Wake returns early for components already awoken, so reactivating an object
                    // sends them no OnEnable. Unity calls OnEnable on every enabled Behaviour each
                    // time its GameObject becomes active.
                    Engine.WakeAll(this);
                }
                else
                {
                    foreach (Behaviour behaviour in Engine.Hierarchy(this, true).SelectMany(o => o.components).OfType<Behaviour>().Where(b => b.awoken && b.enabled))
                    {
                        Engine.Send(behaviour, "OnDisable");
                    }
                }
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (SceneManager.building == null && activeInHierarchy)
            {
                Engine.Wake(component);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Self first, then active children depth first, as the engine searches.
        public T[] GetComponentsInChildren<T>() => Engine.Hierarchy(this, true).SelectMany(o => o.components).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>
        /// Calls the named method on every MonoBehaviour of this object, as an animation event does.
        /// A string value is converted to the method's parameter type.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                received |= Engine.Send(behaviour, methodName, value);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// Only an exact match on one object's name is found. Unity's GameObject.Find also accepts
        /// a path through the hierarchy, such as "Parent/Child".
        /// </summary>
        public static GameObject Find(string name) => Engine.ActiveObjects().FirstOrDefault(o => o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken;
        internal bool started;

        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled != value && awoken && gameObject.activeInHierarchy)
                {
                    isEnabled = value;
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
                }
                isEnabled = value;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine to its first yield at once; the engine resumes it each frame after Update.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Advance(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine.done = true;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            else
            {
                SceneManager.loadedScenes.ForEach(s => s.roots.Remove(gameObject));
            }
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else
            {
                SceneManager.Target().roots.Add(gameObject);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName;
    }
}
