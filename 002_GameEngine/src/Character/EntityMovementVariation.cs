using UnityEngine;

namespace Assets.Script.Game.Character
{
    /// <summary>
    /// Varies the mover's speed over time around the speed it has when it starts, by a fraction of
    /// it, so that speed's sign is kept.
    /// </summary>
    public class EntityMovementVariation : MonoBehaviour
    {
        [Range(0f, 1f)]
        [SerializeField] private float m_Variation = 0.3f;
        [SerializeField] private float m_Period = 2f;

        private EntityMover _mover;
        private float _speed;

        private void Start()
        {
            _mover = GetComponent<EntityMover>();
            _speed = _mover.Speed;
        }

        private void Update()
        {
            _mover.Speed = _speed * (1f + m_Variation * Mathf.Sin(Time.time * 2f * Mathf.PI / m_Period));
        }
    }
}
