/*
 * Inspector-configured components that listen on an EventBus asset for one signal and forward each
 * arrival's args to a UnityEvent. The signal is stored as an integer and turned into an enum of
 * the bus's generic argument, found from the bus's direct base type, so the bus asset's class must
 * derive directly from EventBus<TSignal>. The MonoBehaviour subscribes while enabled; the
 * StateMachineBehaviour subscribes while its animator state is active.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace FrameworkEngine.Signal
{
    /// <summary>
    /// Serializable so the inspector can edit the handler list; it carries the args array of each
    /// signal.
    /// </summary>
    [Serializable]
    public class EventBusSignalReceivedEvent : UnityEngine.Events.UnityEvent<KeyValuePair<string, object>[]> {}

    public class EventBusSubscriber : MonoBehaviour
    {
        #region Private

        [SerializeField] private EventBus m_EventBus = default;

        [SerializeField] private int m_Signal = default;

        [SerializeField] private EventBusSignalReceivedEvent m_Handlers = default;

        private Enum _signal;

        [UsedImplicitly]
        private void Awake()
        {
            // Enum.ToObject does not check that the number is a defined member, so an out-of-range
            // integer still becomes a value of that enum.
            _signal = (Enum) Enum.ToObject(enumType: m_EventBus.GetType()
                                                               .BaseType.GetGenericArguments()[0],
                                           value: m_Signal);
        }

        /// <summary>
        /// Subscribe and Unsubscribe each build a new delegate for OnSignalHandler; they match
        /// because delegates with the same target and method are equal.
        /// </summary>
        [UsedImplicitly]
        private void OnEnable()
        {
            ((IEventBus) m_EventBus).Subscribe(signal: _signal,
                                               handler: new EventBusHandler(OnSignalHandler));
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            ((IEventBus) m_EventBus).Unsubscribe(signal: _signal,
                                                 handler: new EventBusHandler(OnSignalHandler));
        }
    
        /// <summary>
        /// Only the args arrive, so the receiving handlers rely on this component's one configured
        /// signal to know what was sent.
        /// </summary>
        private void OnSignalHandler(KeyValuePair<string, object>[] args)
        {
            m_Handlers.Invoke(arg0: args);
        }

        #endregion

    }
}

namespace FrameworkEngine.Signal
{
    public class EventBusSubscriberMachineBehaviour : StateMachineBehaviour
    {
        #region Private

        [SerializeField] private EventBus m_EventBus = default;

        [SerializeField] private int m_Signal = default;

        [SerializeField] private EventBusSignalReceivedEvent m_Handlers = default;

        private Enum _signal;

        /// <summary>
        /// The signal is resolved in OnEnable, the ScriptableObject callback, since this behaviour
        /// has no Awake.
        /// </summary>
        private void OnEnable()
        {
            _signal = (Enum) Enum.ToObject(enumType: m_EventBus.GetType()
                                                               .BaseType.GetGenericArguments()[0],
                                           value: m_Signal);
        }

        /// <summary>
        /// Entry and exit pair up to add and remove one subscription.
        /// </summary>
        public override void OnStateEnter(Animator animator,
                                          AnimatorStateInfo stateInfo,
                                          int layerIndex,
                                          UnityEngine.Experimental.Director.AnimatorControllerPlayable controller)
        {
            ((IEventBus) m_EventBus).Subscribe(signal: _signal,
                                               handler: new EventBusHandler(OnSignalHandler));
        }

        public override void OnStateExit(Animator animator,
                                         AnimatorStateInfo stateInfo,
                                         int layerIndex,
                                         UnityEngine.Experimental.Director.AnimatorControllerPlayable controller)
        {
            ((IEventBus) m_EventBus).Unsubscribe(signal: _signal,
                                                 handler: new EventBusHandler(OnSignalHandler));
        }

        /// <summary>
        /// An animator destroyed while in this state never calls OnStateExit, so the handler is
        /// removed here as well.
        /// </summary>
        private void OnDestroy()
        {
            ((IEventBus) m_EventBus).Unsubscribe(signal: _signal,
                                                 handler: new EventBusHandler(OnSignalHandler));
        }
    
        private void OnSignalHandler(KeyValuePair<string, object>[] args)
        {
            m_Handlers.Invoke(arg0: args);
        }

        #endregion
    }
}
