using System;
using UnityEngine;

namespace Assets.Script.Game.Character
{
    /// <summary>
    /// Flies from its launch under gravity. Where its path meets a collider it stops at that point
    /// and raises OnProjectileTargetHit when the collider carries a ProjectileTarget, else
    /// OnGroundHit. Disabled, it stops.
    /// </summary>
    public class Projectile : MonoBehaviour
    {
        public event Action<Projectile, RaycastHit2D, ProjectileTarget> OnProjectileTargetHit;
        public event Action<Projectile, RaycastHit2D> OnGroundHit;

        private Vector2 _origin;
        private Vector2 _velocity;
        private float _time;

        public void Launch(Vector2 velocity)
        {
            _origin = transform.position;
            _velocity = velocity;
            _time = 0;
        }

        /// <summary>
        /// Where a projectile launched from origin with velocity is after time.
        /// </summary>
        public static Vector2 PositionAt(Vector2 origin, Vector2 velocity, float time)
        {
            return origin + velocity * time + Physics2D.gravity * (0.5f * time * time);
        }

        private void Update()
        {
            _time += Time.deltaTime;
            var next = PositionAt(_origin, _velocity, _time);
            var hit = Physics2D.Linecast(transform.position, next);
            if (hit.collider == null)
            {
                transform.position = next;
                return;
            }

            transform.position = hit.point;
            var target = hit.collider.GetComponent<ProjectileTarget>();
            if (target != null)
            {
                OnProjectileTargetHit?.Invoke(this, hit, target);
            }
            else
            {
                OnGroundHit?.Invoke(this, hit);
            }
        }
    }
}
