using FrameworkEngine.Signal;
using UnityEngine;
using UnityEngine.Events;

namespace GameEngine
{
    public class KeyboardInput : MonoBehaviour
    {
        [SerializeField] private KeyCode m_KeyCode;
        [SerializeField] private SignalPipeCommand m_Signal;

        /// <summary>
        /// GetKeyDown is true only for the frame the key went down, so it is polled every frame.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(m_KeyCode)) {
                m_Signal.Send();
            }
        }
    }
}
