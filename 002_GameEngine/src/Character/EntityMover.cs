using UnityEngine;

namespace Assets.Script.Game.Character
{
    /// <summary>
    /// Moves along x by Speed each second.
    /// </summary>
    public class EntityMover : MonoBehaviour
    {
        [SerializeField] private float m_Speed;

        public float Speed
        {
            get => m_Speed;
            set => m_Speed = value;
        }

        /// <summary>
        /// Puts the entity at x.
        /// </summary>
        public void SetDistance(float distance)
        {
            var position = transform.position;
            position.x = distance;
            transform.position = position;
        }

        private void Update()
        {
            SetDistance(transform.position.x + m_Speed * Time.deltaTime);
        }
    }
}
