/*
 * Routes signals to handlers immediately. The non-generic EventBus exposes IEventBus with untyped
 * Enum signals and Delegate handlers and forwards each call to an abstract protected method;
 * EventBus<TSignal> implements those by converting the Enum with ToSignal and casting the
 * delegate, then calls its typed methods. Send runs every global handler with the signal and args,
 * then the handlers subscribed to that exact signal with the args only. Both handler collections
 * are held by the bus instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FrameworkEngine.Extensions;
using FrameworkEngine.Signal;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace FrameworkEngine.Signal
{
    /// <summary>
    /// Callers holding only an Enum and a Delegate, such as the inspector-configured subscribers,
    /// reach the typed bus through this explicit interface.
    /// </summary>
    public abstract class EventBus : SignalPipe,
                                     IEventBus
    {
        void IEventBus.Subscribe(Enum signal,
                                 Delegate handler)
        {
            SubscribeProtected(signal: signal,
                               handler: handler);
        }

        bool IEventBus.Unsubscribe(Enum signal,
                                   Delegate handler)
        {
            return UnsubscribeProtected(signal: signal,
                                        handler: handler);
        }

        void IEventBus.SubscribeGlobal(Delegate handler)
        {
            SubscribeGlobalProtected(handler: handler);
        }

        bool IEventBus.UnsubscribeGlobal(Delegate handler)
        {
            return UnsubscribeGlobalProtected(handler: handler);
        }

        protected abstract override void SendProtected(Enum signal,
                                                       KeyValuePair<string, object>[] args);

        protected abstract void SubscribeProtected(Enum signal,
                                                   Delegate handler);

        protected abstract bool UnsubscribeProtected(Enum signal,
                                                     Delegate handler);

        protected abstract void SubscribeGlobalProtected(Delegate handler);

        protected abstract bool UnsubscribeGlobalProtected(Delegate handler);
    }
}

namespace FrameworkEngine.Signal
{
    /// <summary>
    /// TSignal is constrained to struct and IConvertible, which enums satisfy; the signal is also
    /// the dictionary key for per-signal handlers.
    /// </summary>
    public class EventBus<TSignal> : EventBus,
                                     IEventBus<TSignal>
            where TSignal : struct, IConvertible
    {
        #region Protected

        protected EventBus()
        {
            _globalHandlers = new List<EventBusGlobalHandler<TSignal>>();
            _handlers       = new Dictionary<TSignal, List<EventBusHandler>>();
        }

        protected override void SendProtected(Enum signal,
                                              KeyValuePair<string, object>[] args)
        {
            // A signal of another enum type throws InvalidCastException.
            Send(signal: ToSignal<TSignal>(signal: signal),
                 args: args);
        }

        protected override void SubscribeProtected(Enum signal,
                                                   Delegate handler)
        {
            // A delegate that is not an EventBusHandler throws InvalidCastException here, after
            // the signal has been converted.
            Subscribe(signal: ToSignal<TSignal>(signal: signal),
                      handler: (EventBusHandler) handler);
        }

        protected override bool UnsubscribeProtected(Enum signal,
                                                     Delegate handler)
        {
            return Unsubscribe(signal: ToSignal<TSignal>(signal: signal),
                               handler: (EventBusHandler) handler);
        }

        protected override void SubscribeGlobalProtected(Delegate handler)
        {
            // Global handlers must be EventBusGlobalHandler of this exact TSignal; other delegate
            // types fail the cast.
            SubscribeGlobal(handler: (EventBusGlobalHandler<TSignal>) handler);
        }

        protected override bool UnsubscribeGlobalProtected(Delegate handler)
        {
            return UnsubscribeGlobal(handler: (EventBusGlobalHandler<TSignal>) handler);
        }

        #endregion

        #region Public

        public void Send(TSignal signal)
        {
            Send(signal: signal,
                 args: _EmptyArgs);
        }

        public void Send(TSignal signal,
                         KeyValuePair<string, object>[] args)
        {
            m_Logger.Log(message: $"Sending signal \"{signal}\" at frame {Time.frameCount}.");

            // Generic handlers.
            for (var i = 0; i < _globalHandlers.Count; i++)
            {
                // Count is re-read on each pass, so a global handler added during dispatch is also
                // called in this Send.
                var handler = _globalHandlers[index: i];

                if (handler == null)
                {
                    // A null entry is dropped and i is decremented so the same index is examined
                    // again after the removal.
                    _globalHandlers.RemoveAtUnsorted(index: i--);
                    continue;
                }

                handler(signal: signal,
                        args: args);
            }

            // Handlers.
            List<EventBusHandler> list;
            // With no list for this signal, only the global handlers have run.
            if (!_handlers.TryGetValue(key: signal,
                                       value: out list)) return;

            for (var i = 0; i < list.Count; i++)
            {
                var handler = list[index: i];

                if (handler == null)
                {
                    // Same removal of null entries as above, applied to the per-signal list.
                    list.RemoveAtUnsorted(index: i--);
                    continue;
                }

                // Per-signal handlers receive only the args; the signal is implied by the list
                // they were found in.
                handler(args: args);
            }
        }

        public void Subscribe(TSignal signal,
                              EventBusHandler handler)
        {
            List<EventBusHandler> list;
            if (!_handlers.TryGetValue(key: signal,
                                       value: out list))
            {
                // Lists are created on the first subscription and kept even after their last
                // handler is removed.
                list              = new List<EventBusHandler>(capacity: 4);
                _handlers[signal] = list;
            }

            // There is no duplicate check: subscribing the same handler twice makes Send call it
            // twice.
            list.Add(item: handler);
        }

        public bool Unsubscribe(TSignal signal,
                                EventBusHandler handler)
        {
            List<EventBusHandler> list;
            if (!_handlers.TryGetValue(key: signal,
                                       value: out list)) return false;

            // List.Remove drops the first equal delegate; delegates with the same target and
            // method are equal, so a newly created delegate removes an earlier one.
            return list.Remove(item: handler);
        }

        public void SubscribeGlobal(EventBusGlobalHandler<TSignal> handler)
        {
            // As with Subscribe, duplicates are kept and each copy is called.
            _globalHandlers.Add(item: handler);
        }

        public bool UnsubscribeGlobal(EventBusGlobalHandler<TSignal> handler)
        {
            return _globalHandlers.Remove(item: handler);
        }

        #endregion

        #region Private

        private List<EventBusGlobalHandler<TSignal>>          _globalHandlers;
        private Dictionary<TSignal, List<EventBusHandler>> _handlers;

        #endregion
    }
}
