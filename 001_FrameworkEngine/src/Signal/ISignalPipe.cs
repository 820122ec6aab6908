/*
 * The sending side that IEventBus and IMessageQueue both extend, with optional key-value
 * arguments.
 */
using System;
using System.Collections.Generic;

namespace FrameworkEngine.Signal
{
    public interface ISignalPipe
    {
        void Send(Enum signal);

        void Send(Enum signal,
                  KeyValuePair<string, object>[] args);
    }
}
