// Stand-in for the Unity engine (UnityEngine), which can't be had here: Object, GameObject, Component, Behaviour, MonoBehaviour and the attributes.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed Object compares equal to null, as in Unity.
    /// The engine's own per-object state lives here, so Instantiate (which copies fields from
    /// Component down) never copies it.
    /// </summary>
    public class Object
    {
        private static int nextId;

        internal readonly int id;
        internal bool destroyed;
        internal bool awoken;
        internal bool awakeQueued;
        internal bool started;
        private string objectName = string.Empty;

        public Object()
        {
            id = ++nextId;
        }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return (T)Engine.Clone(original);
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                Engine.QueueDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (!IsNull(go))
            {
                // Marks the root of the hierarchy even when target sits below it; Unity accepts
                // only root objects here and warns otherwise.
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        /// <summary>The first live component of type T on an object active in the hierarchy.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Component c in Engine.components)
            {
                if (!c.destroyed && c is T && c.gameObject.activeInHierarchy)
                {
                    return (T)(Object)c;
                }
            }
            return null;
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => (other == null || other is Object) && this == (Object)other;

        public override int GetHashCode() => id;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        internal bool keepOnLoad;
        internal Func<GameObject> prefabBuilder;
        private readonly RectTransform rectTransform;

        public GameObject(string name)
        {
            this.name = name;
            Engine.AddObject(this);
            // Every object gets a RectTransform in this stub, whereas Unity gives a new GameObject
            // a plain Transform.
            rectTransform = new RectTransform();
            Attach(rectTransform);
        }

        public Transform transform => rectTransform;
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = rectTransform.parentTransform;
                return active && (ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            // Deactivation runs no callbacks in this stub, while Unity sends OnDisable to enabled
            // scripts.
            if (value)
            {
                Engine.AwakeTree(this);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        /// <summary>This object first, then its active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            // This object's own components are returned even when it is inactive, unlike Unity,
            // which returns only components found on active objects.
            T found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in rectTransform.children)
            {
                if (child.gameObject.active)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            Engine.AddComponent(component);
        }

        /// <summary>Finds a live object active in the hierarchy by name, newest first.</summary>
        public static GameObject Find(string name)
        {
            for (int i = Engine.objects.Count - 1; i >= 0; i--)
            {
                GameObject go = Engine.objects[i];
                if (!go.destroyed && go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        /// <summary>
        /// Only the getter reads the owner's name; setting name on a component stores it on the
        /// component itself, whereas in Unity it renames the GameObject.
        /// </summary>
        public override string name => owner.name;

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain flag in this stub: toggling it calls no OnEnable or OnDisable, as Unity does.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    /// Script base. Awake, Start, Update and OnDestroy are found by name through reflection (see
    /// Engine), private or public, declared on the script's own class.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }
}
