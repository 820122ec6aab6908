/*
 * Keeps this object's x within m_WrapDistance of m_Transform by shifting it in steps of 2 ×
 * m_WrapDistance.
 */
using UnityEngine;

namespace GameEngine
{
    public class WrapBehaviour : MonoBehaviour
    {
        [SerializeField] private Transform m_Transform;
        [SerializeField] private float m_WrapDistance;

        void Update()
        {
            var position = transform.position;

            // Example: with distance 10 and a reference at 0, x of -25 steps to 15, then back to
            // -5. The distance must be positive, or this loop never ends.
            while (position.x - m_Transform.position.x < m_WrapDistance) {
                position.x += m_WrapDistance * 2f;
            }

            while (position.x - m_Transform.position.x > m_WrapDistance) {
                position.x -= m_WrapDistance * 2f;
            }

            transform.position = position;
        }
    }
}
