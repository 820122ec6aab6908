/*
 * Forces the attached camera to a fixed 16:9 aspect on Awake.
 */
using UnityEngine;

namespace GameEngine
{
    public class CameraAspect : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Camera>().aspect = 1080f / 607.5f;
        }
    }
}
