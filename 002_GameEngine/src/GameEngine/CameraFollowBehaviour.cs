/*
 * Makes a camera trail a target. On enable it jumps to the target's x and y at depth
 * m_TargetDistance. Each FixedUpdate then eases x and y toward GetTargetPosition and z toward
 * m_TargetDistance, both with SmoothDamp.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace GameEngine
{
    public class CameraFollowBehaviour : MonoBehaviour
    {
        [SerializeField] private Transform m_Target;
        [SerializeField] private Vector3 m_Offset = new Vector3(0, 0, 0);
        [SerializeField] private float m_SmoothTime = 1;
        [SerializeField] private float m_DepthSmoothTime = 1;
        [SerializeField] private float m_TargetDistance = -20f;
        [SerializeField] private float m_Height;
        [Range (0f, 1f)]
        [SerializeField] private float m_HeightWeight;

        private Vector2 _velocity;
        private float _zVelocity;

        private void OnEnable()
        {
            // Assigning the Vector3 to a Vector2 drops the target's and the offset's z, so depth
            // comes only from m_TargetDistance.
            Vector2 position = GetTargetPosition();
            Vector3 p = position;
            p.z = m_TargetDistance;
            this.transform.position = p;
            // A velocity left over from an earlier enable would otherwise push the camera away
            // from the snapped position.
            _velocity = Vector3.zero;
        }

        private void FixedUpdate()
        {
            if (m_Target == null) {
                return;
            }

            Vector2 position = this.transform.position;
            float z = this.transform.position.z;

            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so smoothing advances
            // once per physics step.
            position = Vector2.SmoothDamp(
                position,
                GetTargetPosition(),
                ref _velocity,
                m_SmoothTime,
                float.MaxValue,
                Time.deltaTime);

            // Depth eases toward m_TargetDistance using m_DepthSmoothTime.
            z = Mathf.SmoothDamp(
                z, 
                m_TargetDistance,
                ref _zVelocity,
                m_DepthSmoothTime,
                float.MaxValue, 
                Time.deltaTime);

            Vector3 p = position;
            p.z = z;
            this.transform.position = p;
        }

        private Vector3 GetTargetPosition()
        {
            if (m_Target == null) {
                return transform.position;
            }

            var targetPosition = m_Target.position;
            // Example: a target y of 4, with m_Height 0 and weight 0.25, gives a y of 3.
            targetPosition.y = Mathf.Lerp(targetPosition.y, m_Height, m_HeightWeight);

            // The offset is added after blending, so its y is not scaled by the height weight.
            targetPosition += m_Offset;
            return targetPosition;
        }

    }
}
