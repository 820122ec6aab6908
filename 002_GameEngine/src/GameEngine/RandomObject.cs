/*
 * Runs in edit mode as well as play mode. On Awake it deactivates every child option, then
 * activates one chosen at random.
 */
using Framework.Utility;
using UnityEngine;

namespace GameEngine
{
	[ExecuteInEditMode]
    public class RandomObject : MonoBehaviour
    {
        [SerializeField] private GameObject[] m_Prefab;

        private void Awake()
        {
            for (int i = 0; i < m_Prefab.Length; i++)
            {
                var go = m_Prefab[i];
                go.SetActive(false);
            }

            m_Prefab[Random.Range(0, m_Prefab.Length)].SetActive(true);
        }
    }
}
