using System;
using System.Collections.Generic;
using FrameworkEngine.Signal;
using JetBrains.Annotations;
using UnityEngine;

namespace FrameworkEngine.StateMachine
{
    /// <summary>
    /// Runs a state machine whose context is this behaviour. The signals sent on m_EventBus while it
    /// is enabled are pushed into the machine, which hands them to the current state each Update.
    /// </summary>
    public abstract class StateBehaviour<TContext, TSignal, TEventBus> : MonoBehaviour
            where TContext : StateBehaviour<TContext, TSignal, TEventBus>
            where TSignal : struct, IConvertible
            where TEventBus : EventBus<TSignal>
    {
        #region Private

        [SerializeField] private TEventBus m_EventBus = default;

        private StateMachine<TContext, TSignal> _machine;

        [UsedImplicitly]
        private void OnEnable()
        {
            m_EventBus.SubscribeGlobal(handler: OnSignal);
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            m_EventBus.UnsubscribeGlobal(handler: OnSignal);
        }

        private void OnSignal(TSignal signal,
                              KeyValuePair<string, object>[] args)
        {
            Machine.PushSignal(signal: signal,
                               args: args);
        }

        #endregion

        public StateMachine<TContext, TSignal> Machine => _machine ??= new StateMachine<TContext, TSignal>((TContext) this);

        public void SetState(string name)
        {
            Machine.SetState(name: name);
        }

        protected virtual void Update()
        {
            Machine.Update();
        }
    }
}
