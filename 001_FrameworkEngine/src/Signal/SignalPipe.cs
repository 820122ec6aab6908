using System;
using System.Collections.Generic;
using FrameworkEngine.Debugging;
using FrameworkEngine.Signal;
using UnityEngine;

namespace FrameworkEngine.Signal
{
    /// <summary>
    /// An asset, so scenes and prefabs share one channel by referencing the same object.
    /// </summary>
    public abstract class SignalPipe : ScriptableObject,
                                       ISignalPipe
    {
        void ISignalPipe.Send(Enum signal)
        {
            SendProtected(signal: signal,
                          args: _EmptyArgs);
        }

        void ISignalPipe.Send(Enum signal,
                              KeyValuePair<string, object>[] args)
        {
            SendProtected(signal: signal,
                          args: args);
        }

        /// <summary>
        /// One shared empty array serves every send without args, so those sends allocate nothing.
        /// </summary>
        protected static readonly KeyValuePair<string, object>[] _EmptyArgs = new KeyValuePair<string, object>[0];

        protected abstract void SendProtected(Enum signal,
                                              KeyValuePair<string, object>[] args);

        [SerializeField] protected CategoryLogger m_Logger = default;

        /// <summary>
        /// Unboxing alone would let a signal of another enum type with the same underlying type
        /// through as the value of TSignal it happens to share; this throws InvalidCastException.
        /// </summary>
        protected static TSignal ToSignal<TSignal>(Enum signal)
        {
            if (signal is TSignal typed) return typed;
            throw new InvalidCastException($"{signal.GetType()} is not a {typeof(TSignal)}.");
        }
    }
}
