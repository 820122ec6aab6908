/*
 * Declares a pipe that is read by polling: senders queue signals with their arguments, and a
 * reader calls GetMessage, which gives the next signal and fills an argument collection the caller
 * passes by ref.
 */
using System;
using System.Collections.Generic;

namespace FrameworkEngine.Signal
{
    public interface IMessageQueue : ISignalPipe
    {
        bool GetMessage(out Enum signal,
                        ref IDictionary<string, object> args);

        bool GetMessage(out Enum signal,
                        ref List<KeyValuePair<string, object>> args);
    }

    public interface IMessageQueue<TSignal> : IMessageQueue
            where TSignal : struct, IConvertible
    {
        void Send(TSignal signal);

        void Send(TSignal signal,
                  KeyValuePair<string, object>[] args);

        /// <summary>
        /// The typed overloads give the reader a TSignal, so it needs no cast from Enum.
        /// </summary>
        bool GetMessage(out TSignal signal,
                        ref IDictionary<string, object> args);

        bool GetMessage(out TSignal signal,
                        ref List<KeyValuePair<string, object>> args);
    }
}
