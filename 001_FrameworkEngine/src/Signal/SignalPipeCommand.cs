/*
 * Inspector-driven trigger that sends one fixed signal, stored as an integer, into a SignalPipe
 * asset whenever Send is called.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace FrameworkEngine.Signal
{
    public class SignalPipeCommand : MonoBehaviour
    {
        #region Private

        [SerializeField]
        private SignalPipe m_SignalPipe = default;

        /// <summary>
        /// The message to be sent.
        /// <remarks>Set as an integer for flexibility.</remarks>
        /// </summary>
        [SerializeField] private int m_Signal = default;

        private Enum _signal;

        [UsedImplicitly]
        private void Awake()
        {
            // The enum type is the first generic argument of the pipe's direct base class, so for
            // an asset class deriving from EventBus<MySignal> an m_Signal of 2 becomes MySignal
            // value 2.
            _signal = (Enum) Enum.ToObject(enumType: m_SignalPipe.GetType().BaseType.GetGenericArguments()[0],
                                           value: m_Signal);
        }

        #endregion

        public virtual void Send()
        {
            ((ISignalPipe) m_SignalPipe).Send(signal: _signal);
        }
    }
}
