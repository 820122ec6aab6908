// Stand-in for the Unity engine's object model (Object, ScriptableObject, GameObject, Component,
// Behaviour, MonoBehaviour, Transform): not Unity. Only the members this project calls, written from
// its callers; UnityHost (Host.cs) does the host's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return UnityHost.Copy(original);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            UnityHost.Destroy(obj, t);
        }

        /// <summary>The components on active objects of the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return UnityHost.Roots.SelectMany(root => root.transform.GetComponentsInChildren<T>()).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return UnityHost.Load<T>();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _inScene = true;
        private bool _activeSelf = true;

        public Transform transform { get; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy =>
                _activeSelf && (transform.parent == null ? _inScene : transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = (Transform) Attach(typeof(Transform));
            UnityHost.Roots.Add(this);
        }

        public void SetActive(bool value)
        {
            var was = activeInHierarchy;
            _activeSelf = value;
            UnityHost.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T) Attach(typeof(T));
            if (activeInHierarchy) UnityHost.Activate(component);
            return component;
        }

        internal Component Attach(Type type)
        {
            var component = (Component) Activator.CreateInstance(type, true);
            component.gameObject = this;
            UnityHost.Fill(component);
            _components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        internal bool _awoken, _live;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject._components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return new T[0];
            return UnityHost.Tree(gameObject, includeInactive).SelectMany(go => go._components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Each object up the parent chain is searched whether it is active or not, unlike
            // Unity, which by default skips components on inactive objects.
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.GetComponent<T>();
                if (component != null) return component;
            }

            return default;
        }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (value) UnityHost.Activate(this);
                else UnityHost.Deactivate(this);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return UnityHost.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            UnityHost.Invoke(this, methodName, time);
        }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal MonoBehaviour Owner;
        internal int Frame;
    }

    /// <summary>Position only; the world position runs through the parents.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                var world = position;
                var was = gameObject.activeInHierarchy;
                if (_parent == null) UnityHost.Roots.Remove(gameObject);
                else _parent._children.Remove(this);
                _parent = value;
                if (value == null) UnityHost.Roots.Add(gameObject);
                else value._children.Add(this);
                position = world;
                UnityHost.ActiveChanged(gameObject, was);
            }
        }
    }
}
