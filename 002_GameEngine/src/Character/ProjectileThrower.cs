using UnityEngine;

namespace Assets.Script.Game.Character
{
    /// <summary>
    /// Throws projectiles from its position, and lays out the path a throw would take.
    /// </summary>
    public class ProjectileThrower : MonoBehaviour
    {
        [SerializeField] private Projectile m_Projectile;
        [SerializeField] private LineRenderer m_PreviewPath;

        /// <summary>
        /// The launch velocity at full power; the thrower's speed is added to it.
        /// </summary>
        [SerializeField] private Vector2 m_Velocity = new Vector2(10f, 10f);
        [SerializeField] private int m_PreviewPoints = 20;
        [SerializeField] private float m_PreviewStep = 0.1f;

        public Projectile ThrowProjectile(float speed, float normalizedPower)
        {
            var projectile = Instantiate(m_Projectile);
            projectile.transform.position = transform.position;
            projectile.Launch(GetVelocity(speed, normalizedPower));
            return projectile;
        }

        public void SetPreviewPath(float speed, float normalizedPower)
        {
            var velocity = GetVelocity(speed, normalizedPower);
            m_PreviewPath.positionCount = m_PreviewPoints;
            for (var i = 0; i < m_PreviewPoints; i++)
            {
                m_PreviewPath.SetPosition(i, Projectile.PositionAt(transform.position, velocity, i * m_PreviewStep));
            }
        }

        public void EmptyPreviewPath()
        {
            m_PreviewPath.positionCount = 0;
        }

        private Vector2 GetVelocity(float speed, float normalizedPower)
        {
            return m_Velocity * normalizedPower + new Vector2(speed, 0f);
        }
    }
}
