// Stand-in for Unity engine classes that this project calls (Debug, Time, Input, PlayerPrefs, yield
// instructions, attributes, events, animator, renderers, camera): not Unity. Only the called members,
// written from the callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None = 0,
        Space = 32
    }

    /// <summary>A key pressed by the host counts for one frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>(), _down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains(key);
        }
    }

    /// <summary>Kept in memory.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> _values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            return _values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _values[key] = value;
        }
    }

    /// <summary>A coroutine that yields it waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public void Reset()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public struct AnimatorStateInfo
    {
    }

    public class Animator : Behaviour
    {
    }

    /// <summary>The animator calls OnStateEnter and OnStateExit as its states are entered and left.</summary>
    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex,
                                         Experimental.Director.AnimatorControllerPlayable controller)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex,
                                        Experimental.Director.AnimatorControllerPlayable controller)
        {
        }
    }
}

namespace UnityEngine.Experimental.Director
{
    public class AnimatorControllerPlayable
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            _listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToArray()) listener(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Only the namespace is named by the project.</summary>
    public class Text : MonoBehaviour
    {
    }
}
