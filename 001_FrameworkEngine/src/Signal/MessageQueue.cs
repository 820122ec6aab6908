/*
 * Buffers signals for later polling instead of calling handlers. Send enqueues the signal and its
 * args array as a Packet; GetMessage dequeues the oldest one and copies its args into a
 * caller-supplied dictionary or list, returning false when the queue is empty. The non-generic
 * MessageQueue exposes IMessageQueue with Enum signals and forwards to abstract methods that
 * MessageQueue<TSignal> implements by boxing its typed signal back to Enum.
 */
using System;
using System.Collections.Generic;
using FrameworkEngine.Signal;
using UnityEngine;

namespace FrameworkEngine.Signal
{
    public abstract class MessageQueue : SignalPipe,
                                         IMessageQueue
    {
        bool IMessageQueue.GetMessage(out Enum signal,
                                      ref IDictionary<string, object> args)
        {
            return GetMessageProtected(signal: out signal,
                                       args: ref args);
        }

        bool IMessageQueue.GetMessage(out Enum signal,
                                      ref List<KeyValuePair<string, object>> args)
        {
            return GetMessageProtected(signal: out signal,
                                       args: ref args);
        }

        protected abstract override void SendProtected(Enum signal,
                                                       KeyValuePair<string, object>[] args);

        protected abstract bool GetMessageProtected(out Enum signal,
                                                    ref IDictionary<string, object> args);

        protected abstract bool GetMessageProtected(out Enum signal,
                                                    ref List<KeyValuePair<string, object>> args);
    }

    public class MessageQueue<TSignal> : MessageQueue,
                                         IMessageQueue<TSignal>
            where TSignal : struct, IConvertible
    {
        #region Nested

        /// <summary>
        /// One queued message: the signal and the args array as passed to Send.
        /// </summary>
        private struct Packet
        {
            public TSignal                              Signal;
            public KeyValuePair<string, object>[] Args;
        }

        #endregion

        #region Protected

        protected MessageQueue()
        {
            _queue = new Queue<Packet>();
        }

        protected override void SendProtected(Enum signal,
                                              KeyValuePair<string, object>[] args)
        {
            Send(signal: ToSignal<TSignal>(signal: signal),
                 args: args);
        }

        protected override bool GetMessageProtected(out Enum signal,
                                                    ref IDictionary<string, object> args)
        {
            TSignal tSignal;
            var     result = GetMessage(signal: out tSignal,
                                        args: ref args);
            // Boxing then casting turns the TSignal into an Enum; on an empty queue this is the
            // boxed default value of TSignal.
            signal = (Enum) (object) tSignal;
            return result;
        }

        protected override bool GetMessageProtected(out Enum signal,
                                                    ref List<KeyValuePair<string, object>> args)
        {
            TSignal tSignal;
            var     result = GetMessage(signal: out tSignal,
                                        args: ref args);
            signal = (Enum) (object) tSignal;
            return result;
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
            // The args array is queued by reference, so changes made to it before the message is
            // read appear in what GetMessage copies.
            _queue.Enqueue(item: new Packet
                                 {
                                         Signal = signal,
                                         Args = args
                                 });
        }

        /// <summary>
        /// args is passed by ref but never reassigned; it must be non-null whenever the packet
        /// carries args.
        /// </summary>
        public bool GetMessage(out TSignal signal,
                               ref IDictionary<string, object> args)
        {
            // The queue is empty, so signal is the default TSignal and args is left untouched.
            if (_queue.Count == 0)
            {
                signal = default;
                return false;
            }

            var packet = _queue.Dequeue();
            signal = packet.Signal;
            for (var i = 0; i < packet.Args.Length; i++)
            {
                var kvp = packet.Args[i];
                // The indexer overwrites, so a key repeated in args keeps its last value; the
                // dictionary isn't cleared first, so keys from earlier reads stay unless
                // overwritten, and reading {a:1} then {b:2} into the same dictionary leaves both a
                // and b.
                args[kvp.Key] = kvp.Value;
            }

            return true;
        }

        public bool GetMessage(out TSignal signal,
                               ref List<KeyValuePair<string, object>> args)
        {
            if (_queue.Count == 0)
            {
                signal = default;
                return false;
            }

            var packet = _queue.Dequeue();
            signal = packet.Signal;
            for (var i = 0; i < packet.Args.Length; i++)
            {
                // Pairs are appended to whatever the list already holds, duplicates included.
                args.Add(packet.Args[i]);
            }

            return true;
        }

        #endregion

        #region Private

        private Queue<Packet> _queue;

        #endregion
    }
}
