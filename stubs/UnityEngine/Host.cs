// Stand-in for the Unity host (editor and player): not Unity. It does what only the host does: it sets
// serialized fields by name as scene loading does, loads assets and prefabs, presses keys and runs
// the frames. The project's own scripts never call it; the example and the tests do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal static readonly List<GameObject> Roots = new List<GameObject>();

        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                             BindingFlags.DeclaredOnly;

        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(float time, Action action)> _delayed = new List<(float, Action)>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();

        #region Host entries

        /// <summary>Sets serialized fields by name, as the inspector does. An array or an anonymous object
        /// fills an array or a struct field.</summary>
        public static T Set<T>(T target, params (string field, object value)[] fields)
        {
            foreach (var (field, value) in fields)
            {
                var info = SerializedFields(target.GetType()).First(f => f.Name == field);
                info.SetValue(target, Convert(value, info.FieldType));
            }

            return target;
        }

        /// <summary>Loads an asset: its fields are set before Awake and OnEnable.</summary>
        public static T Load<T>(params (string field, object value)[] fields) where T : ScriptableObject
        {
            var asset = Set((T) Activator.CreateInstance(typeof(T), true), fields);
            Fill(asset);
            Send(asset, "Awake");
            Send(asset, "OnEnable");
            return asset;
        }

        /// <summary>A prefab: an object outside the scene, which only Instantiate brings in.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            Roots.Remove(prefab);
            prefab._inScene = false;
            return prefab;
        }

        /// <summary>The key counts as pressed for the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input._pressed.Add(key);
        }

        /// <summary>One frame: Start, FixedUpdate, Update, coroutines, then due Invoke and Destroy calls.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            Input._down.UnionWith(Input._pressed);
            Input._pressed.Clear();

            var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var behaviour in behaviours.Where(b => !b._started))
            {
                if (!Runs(behaviour)) continue;
                behaviour._started = true;
                Send(behaviour, "Start");
            }

            // FixedUpdate runs exactly once per frame here, just before Update and with the
            // frame's step, unlike Unity, which runs it on its own fixed timestep, zero or more
            // times a frame.
            foreach (var message in new[] {"FixedUpdate", "Update"})
                foreach (var behaviour in behaviours)
                    if (Runs(behaviour)) Send(behaviour, message);

            foreach (var coroutine in _coroutines.ToList())
                if (coroutine.Frame < Time.frameCount && !Step(coroutine)) _coroutines.Remove(coroutine);

            var due = _delayed.Where(d => d.time <= Time.time).OrderBy(d => d.time).ToList();
            _delayed.RemoveAll(due.Contains);
            due.ForEach(d => d.action());
            Input._down.Clear();
        }

        /// <summary>A new scene, clock and store, as when the player starts again.</summary>
        public static void Reset()
        {
            Roots.Clear();
            _coroutines.Clear();
            _delayed.Clear();
            PlayerPrefs._values.Clear();
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
        }

        #endregion

        #region Messages and activation

        private static bool Runs(Behaviour behaviour)
        {
            return !behaviour._destroyed && behaviour.isActiveAndEnabled;
        }

        /// <summary>Calls the message by name, found up the class chain, private ones too.</summary>
        internal static void Send(object target, string message)
        {
            var type = target.GetType();
            if (!_messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethod(message, Members, null, Type.EmptyTypes, null);
                _messages[(type, message)] = method;
            }

            // An exception from a message escapes RunFrame and stops the frame for the remaining
            // scripts, unlike Unity, which logs it and goes on calling the others.
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Activate(Component component)
        {
            if (component._destroyed || !component.gameObject.activeInHierarchy) return;
            if (!component._awoken)
            {
                component._awoken = true;
                Send(component, "Awake");
            }

            if (component is Behaviour behaviour && behaviour._enabled && !component._live && component.gameObject.activeInHierarchy)
            {
                component._live = true;
                Send(component, "OnEnable");
            }
        }

        internal static void Deactivate(Component component)
        {
            if (!component._live) return;
            component._live = false;
            Send(component, "OnDisable");
        }

        internal static void ActiveChanged(GameObject gameObject, bool was)
        {
            var now = gameObject.activeInHierarchy;
            if (was == now) return;
            foreach (var component in Tree(gameObject, false).SelectMany(go => go._components).ToList())
            {
                if (now) Activate(component);
                else Deactivate(component);
            }

            if (!now) _coroutines.RemoveAll(c => !c.Owner.gameObject.activeInHierarchy);
        }

        /// <summary>The object and its descendants; inactive children are skipped unless asked for.</summary>
        internal static IEnumerable<GameObject> Tree(GameObject gameObject, bool includeInactive)
        {
            yield return gameObject;
            foreach (var child in gameObject.transform._children.ToList())
                if (includeInactive || child.gameObject.activeSelf)
                    foreach (var go in Tree(child.gameObject, includeInactive))
                        yield return go;
        }

        #endregion

        #region Coroutines, Invoke, Destroy

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine {Owner = owner, Frame = Time.frameCount};
            coroutine.Stack.Push(routine);
            if (Step(coroutine)) _coroutines.Add(coroutine);
            return coroutine;
        }

        /// <summary>Runs to the next yield: null waits a frame, a yielded IEnumerator (a
        /// CustomYieldInstruction too) is run until it is over. False once the routine is over.</summary>
        private static bool Step(Coroutine coroutine)
        {
            while (coroutine.Stack.Count > 0)
            {
                var top = coroutine.Stack.Peek();
                if (!top.MoveNext()) coroutine.Stack.Pop();
                else if (top.Current is IEnumerator inner) coroutine.Stack.Push(inner);
                else return true;
            }

            return false;
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time)
        {
            _delayed.Add((Time.time + time, () =>
            {
                if (!owner._destroyed) Send(owner, methodName);
            }));
        }

        internal static void Destroy(Object obj, float t)
        {
            _delayed.Add((Time.time + t, () => DestroyNow(obj)));
        }

        private static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            // A destroyed component gets OnDisable if it was live but no OnDestroy in this stub,
            // unlike Unity, which calls OnDestroy on a destroyed MonoBehaviour.
            if (obj is Component component)
            {
                Deactivate(component);
                component._destroyed = true;
                component.gameObject._components.Remove(component);
                return;
            }

            if (obj is ScriptableObject)
            {
                obj._destroyed = true;
                Send(obj, "OnDestroy");
                return;
            }

            // A destroyed GameObject is only deactivated, so its live components get OnDisable but
            // none gets OnDestroy, unlike Unity.
            var gameObject = (GameObject) obj;
            gameObject.SetActive(false);
            foreach (var go in Tree(gameObject, true))
            {
                go._destroyed = true;
                go._components.ForEach(c => c._destroyed = true);
            }

            if (gameObject.transform.parent == null) Roots.Remove(gameObject);
            else gameObject.transform.parent._children.Remove(gameObject.transform);
            gameObject._inScene = false;
        }

        #endregion

        #region Serialization

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var field in t.GetFields(Members))
                    if (field.IsPublic && !field.IsDefined(typeof(NonSerializedAttribute)) || field.IsDefined(typeof(SerializeField)))
                        yield return field;
        }

        /// <summary>A null field of a [Serializable] class gets an instance, as Unity's serializer gives.</summary>
        internal static void Fill(object target)
        {
            foreach (var field in SerializedFields(target.GetType()))
            {
                var type = field.FieldType;
                if (field.GetValue(target) == null && type.IsClass && !type.IsAbstract && type != typeof(string) &&
                    type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(type))
                    field.SetValue(target, Activator.CreateInstance(type, true));
            }
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsEnum) return Enum.ToObject(type, value);
            if (type.IsPrimitive) return System.Convert.ChangeType(value, type);
            if (type.IsArray)
            {
                var source = (Array) value;
                var array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (var i = 0; i < source.Length; i++)
                    array.SetValue(Convert(source.GetValue(i), type.GetElementType()), i);
                return array;
            }

            var result = Activator.CreateInstance(type, true);
            Set(result, value.GetType().GetProperties().Select(p => (p.Name, p.GetValue(value))).ToArray());
            return result;
        }

        /// <summary>Copies the object with its children and components; references inside the copied
        /// hierarchy point to the copies.</summary>
        internal static T Copy<T>(T original) where T : Object
        {
            var source = original as GameObject ?? ((Component) (object) original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = Clone(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                foreach (var field in SerializedFields(pair.Key.GetType()))
                    field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                if (pair.Key is Behaviour behaviour) ((Behaviour) pair.Value)._enabled = behaviour._enabled;
                Fill(pair.Value);
            }

            root.transform.position = source.transform.position;
            root.SetActive(source.activeSelf);
            return (T) map[original];
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source._components.Where(c => !(c is Transform)))
                map[component] = copy.Attach(component.GetType());
            foreach (var child in source.transform._children)
            {
                var childCopy = Clone(child.gameObject, map);
                childCopy.transform.parent = copy.transform;
                childCopy.transform.localPosition = child.localPosition;
                childCopy.SetActive(child.gameObject.activeSelf);
            }

            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj && map.TryGetValue(obj, out var copy)) return copy;
            if (!(value is Array array)) return value;
            array = (Array) array.Clone();
            for (var i = 0; i < array.Length; i++)
                array.SetValue(Remap(array.GetValue(i), map), i);
            return array;
        }

        #endregion
    }
}
