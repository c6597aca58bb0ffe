/*
 * Stand-in for Unity's object model (the engine is the host and is not rebuilt): Object with Instantiate, Destroy and
 * FindObjectsOfType, GameObject with its components and active flags, Component, Behaviour, MonoBehaviour,
 * ScriptableObject, Transform, and the SerializeField and Header attributes. Awake runs, as in Unity, the first time a
 * MonoBehaviour's GameObject is active in the hierarchy; Start and Update are left to the host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class Object
    {
        private string objectName;
        private bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal bool IsDestroyed
        {
            get { return destroyed; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Serializer.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Serializer.Clone(original, parent);
        }

        /// <summary>
        /// Destruction happens at once here, so the object reads as null right after the call,
        /// while Unity waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                obj.OnDestroyed();
            }
        }

        /// <summary>
        /// Only components are searched, so asking for GameObject gives an empty array here, unlike
        /// Unity, which returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.All.Where(go => go.activeInHierarchy).SelectMany(go => go.Components.OfType<T>()).ToArray();
        }

        internal virtual void OnDestroyed()
        {
            destroyed = true;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = ReferenceEquals(a, null) || a.destroyed;
            bool bGone = ReferenceEquals(b, null) || b.destroyed;
            if (aGone || bGone)
            {
                return aGone && bGone;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class GameObject : Object
    {
        private static readonly List<GameObject> all = new List<GameObject>();

        private readonly List<Component> components = new List<Component>();
        private readonly Transform ownTransform;
        private bool active = true;
        private int objectLayer;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = (Transform)Attach(typeof(Transform));
            all.Add(this);
        }

        internal static List<GameObject> All
        {
            get { return all.ToList(); }
        }

        internal List<Component> Components
        {
            get { return components.ToList(); }
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
        }

        public int layer
        {
            get { return objectLayer; }
            // Any int is kept here, while Unity accepts only layers 0 to 31.
            set { objectLayer = value; }
        }

        /// <summary>
        /// No OnEnable or OnDisable is called here, unlike Unity, which calls them on the object's
        /// enabled behaviours as it turns active or inactive.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            RunAwake();
        }

        /// <summary>
        /// Sets the flag without running Awake; the serializer uses it while a copy is still being built.
        /// </summary>
        internal void SetActiveFlag(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            Component component = Attach(typeof(T));
            Serializer.FillEmptyFields(component);
            RunAwake();
            return (T)component;
        }

        internal Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.Bind(this);
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            for (int i = 0; i < ownTransform.childCount; i++)
            {
                ownTransform.GetChild(i).gameObject.Collect(found, includeInactive);
            }
        }

        /// <summary>
        /// Runs Awake once on each MonoBehaviour of this object and its children that is now active in the hierarchy.
        /// </summary>
        internal void RunAwake()
        {
            if (IsDestroyed || !activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in Components.OfType<MonoBehaviour>())
            {
                behaviour.RunAwake();
            }
            foreach (Transform child in ownTransform.Children)
            {
                child.gameObject.RunAwake();
            }
        }

        internal override void OnDestroyed()
        {
            base.OnDestroyed();
            all.Remove(this);
            foreach (Transform child in ownTransform.Children)
            {
                child.gameObject.OnDestroyed();
            }
            foreach (Component component in components)
            {
                component.MarkDestroyed();
            }
            ownTransform.SetParent(null);
        }

        internal void Remove(Component component)
        {
            components.Remove(component);
        }
    }

    public class Component : Object
    {
        private GameObject owner;

        internal void Bind(GameObject gameObject)
        {
            owner = gameObject;
        }

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        internal void MarkDestroyed()
        {
            base.OnDestroyed();
        }

        internal override void OnDestroyed()
        {
            base.OnDestroyed();
            owner.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            // Setting the flag here calls neither OnEnable nor OnDisable, which Unity calls when
            // the value changes on an active object.
            set { isEnabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private bool awoken;

        internal void RunAwake()
        {
            if (awoken)
            {
                return;
            }
            awoken = true;
            for (Type type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo awake = type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (awake != null)
                {
                    ((Action)Delegate.CreateDelegate(typeof(Action), this, awake))();
                    return;
                }
            }
        }
    }

    public class Transform : Component
    {
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue;
        private Vector3 localEulerAnglesValue;
        private Vector3 localScaleValue = Vector3.one;

        internal List<Transform> Children
        {
            get { return children.ToList(); }
        }

        /// <summary>
        /// Keeps the local pose; an object that becomes active in the hierarchy through its new parent is awoken.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            // Unity's parent setter instead keeps the world pose and changes the local one.
            set
            {
                SetParent(value);
                gameObject.RunAwake();
            }
        }

        internal void SetParent(Transform value)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = value;
            if (value != null)
            {
                value.children.Add(this);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localEulerAnglesValue; }
            set { localEulerAnglesValue = value; }
        }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(localEulerAnglesValue); }
            set { localEulerAnglesValue = value.eulerAngles; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        /// <summary>
        /// World values add up the local ones over the parents (no parent rotation or scale is applied).
        /// </summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.position + localPositionValue; }
            set { localPositionValue = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Vector3 eulerAngles
        {
            get { return parentTransform == null ? localEulerAnglesValue : parentTransform.eulerAngles + localEulerAnglesValue; }
            set { localEulerAnglesValue = parentTransform == null ? value : value - parentTransform.eulerAngles; }
        }
    }
}
