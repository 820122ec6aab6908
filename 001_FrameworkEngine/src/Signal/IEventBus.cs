/*
 * Declares the event bus on top of ISignalPipe: a handler subscribes either to one signal, getting
 * only that signal's arguments, or globally, getting every signal together with its arguments. The
 * untyped members take Enum and Delegate; the generic interface adds typed overloads for one
 * signal type.
 */
using System;
using System.Collections.Generic;

namespace FrameworkEngine.Signal
{
    public delegate void EventBusHandler(KeyValuePair<string, object>[] args);

    /// <summary>
    /// A global handler is told which signal came because it is called for all of them, unlike an
    /// EventBusHandler, which is bound to one signal.
    /// </summary>
    public delegate void EventBusGlobalHandler<in TSignal>(TSignal signal,
                                                           KeyValuePair<string, object>[] args);

    /// <summary>
    /// The handler passed as Delegate must be an EventBusHandler, or for the global forms an
    /// EventBusGlobalHandler of the bus's signal type.
    /// </summary>
    public interface IEventBus : ISignalPipe
    {
        void Subscribe(Enum signal,
                       Delegate handler);

        bool Unsubscribe(Enum signal,
                         Delegate handler);

        void SubscribeGlobal(Delegate handler);

        bool UnsubscribeGlobal(Delegate handler);
    }

    public interface IEventBus<TSignal> : IEventBus
            where TSignal : struct, IConvertible
    {
        void Send(TSignal signal);

        void Send(TSignal signal,
                  KeyValuePair<string, object>[] args);

        void Subscribe(TSignal signal,
                       EventBusHandler handler);

        bool Unsubscribe(TSignal signal,
                         EventBusHandler handler);

        void SubscribeGlobal(EventBusGlobalHandler<TSignal> handler);

        bool UnsubscribeGlobal(EventBusGlobalHandler<TSignal> handler);
    }
}
