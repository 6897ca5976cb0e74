// Stand-in for Unity's object model (Object, GameObject, Component, Transform), not the engine:
// only the members that the game's scripts and the example host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public enum SendMessageOptions
    {
        RequireReceiver, DontRequireReceiver,
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }

    public class Object
    {
        public string name;
        internal bool Destroyed;

        // Unity's null: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.Destroyed;
            bool bNull = (object)b == null || b.Destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            Host.Doomed.Add(obj);
        }

        /// <summary>
        /// Only a GameObject is accepted here, and a component fails the cast. Unity instead keeps
        /// the component's whole object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).Keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so FindObjectsOfType<GameObject> gives an empty array
            // here, unlike Unity, which returns the active GameObjects.
            return Host.Objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Clones the object and its children with new components, copies their serialised fields and
        /// points references into the original's hierarchy at the clone's parts.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            clone.transform.SetParent(parent);
            Host.Wake(clone);
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            // The clone keeps the original's name, unlike Unity, which appends "(Clone)".
            GameObject clone = new GameObject(original.name) { tag = original.tag, layer = original.layer, Active = original.Active };
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component c in original.Components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = clone;
                clone.Components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.Children)
                Copy(child.gameObject, map).transform.SetParent(clone.transform);
            return clone;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialisable(f.FieldType))
                        f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static bool Serialisable(Type t)
        {
            if (t.IsArray)
                return Serialisable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serialisable(t.GetGenericArguments()[0]);
            // Only primitives, enums, strings, Object references, UnityEngine value types and
            // arrays or lists of these are copied. A field of any other serialisable type keeps
            // its initial value in the clone, unlike Unity, which copies it.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && t.Namespace == typeof(Object).Namespace);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
                return mapped;
            if (value is IList list)
            {
                IList copy = value is Array a ? Array.CreateInstance(a.GetType().GetElementType(), a.Length) : (IList)Activator.CreateInstance(value.GetType());
                for (int i = 0; i < list.Count; i++)
                {
                    if (copy is Array)
                        copy[i] = Remap(list[i], map);
                    else
                        copy.Add(Remap(list[i], map));
                }
                return copy;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool Active = true;
        internal bool Keep;
        internal bool IsAsset;
        internal readonly List<Component> Components = new List<Component>();
        public Transform transform { get; }

        /// <summary>
        /// The default name is "GameObject" here, whereas Unity's parameterless constructor gives
        /// "New Game Object".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Components.Add(transform);
            Host.Objects.Add(this);
        }

        public bool activeSelf
        {
            get { return Active; }
        }

        // A prefab (an asset) is never in the hierarchy, so nothing of it runs.
        public bool activeInHierarchy
        {
            get { return Active && !IsAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            Active = value;
            Host.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            Components.Add(c);
            Host.Wake(this);
            return c;
        }

        public T GetComponent<T>()
        {
            if (Destroyed)
                throw new MissingReferenceException("The object of type GameObject has been destroyed.");
            return Components.OfType<T>().FirstOrDefault();
        }

        // Self first, then children depth first; inactive objects are left out.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> found)
        {
            if (!g.activeInHierarchy)
                return;
            found.AddRange(g.Components.OfType<T>());
            foreach (Transform child in g.transform.Children)
                Collect(child.gameObject, found);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>())
                received |= Host.Call(b, methodName);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal bool Awoken;
        internal bool Started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            if (Destroyed)
                throw new MissingReferenceException("The object of type " + GetType().Name + " has been destroyed.");
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return gameObject.Components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        /// <summary>
        /// Inactive objects are searched here too, unlike Unity, which by default returns only
        /// components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            gameObject.BroadcastMessage(methodName, options);
        }

        internal virtual void OnAwake()
        {
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal override void OnAwake()
        {
            Host.Call(this, "Awake");
        }
    }

    /// <summary>
    /// Position only moves with the parent; the parent's rotation and scale are not applied.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 forward = Vector3.forward;
        public Vector3 up = new Vector3(0, 1, 0);
        internal readonly List<Transform> Children = new List<Transform>();
        Transform _Parent;

        public Transform parent
        {
            get { return _Parent; }
            set
            {
                Vector3 world = position;
                SetParent(value);
                position = world;
            }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Vector3 position
        {
            get { return _Parent == null ? localPosition : _Parent.position + localPosition; }
            set { localPosition = _Parent == null ? value : value - _Parent.position; }
        }

        internal void SetParent(Transform value)
        {
            _Parent?.Children.Remove(this);
            _Parent = value;
            _Parent?.Children.Add(this);
        }

        // Turns forward towards the target, with up as near the given up as stays square to it.
        public void LookAt(Vector3 target, Vector3 worldUp)
        {
            forward = (target - position).normalized;
            Vector3 square = worldUp - forward * Vector3.Dot(worldUp, forward);
            if (square.magnitude > 1e-5f)
                up = square.normalized;
        }
    }
}
