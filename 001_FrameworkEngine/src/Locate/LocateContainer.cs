using System.Linq;
using UnityEngine;

namespace FrameworkEngine.Locate
{
    /// <summary>
    /// Finds components among the container's children, inactive ones too.
    /// </summary>
    public class LocateContainer : MonoBehaviour
    {
        public T Locate<T>() where T : Component
        {
            return GetComponentInChildren<T>(includeInactive: true);
        }

        public void Locate<T>(out T component) where T : Component
        {
            component = Locate<T>();
        }

        /// <summary>
        /// The first one whose GameObject has the name.
        /// </summary>
        public void Locate<T>(out T component,
                              string name) where T : Component
        {
            component = GetComponentsInChildren<T>(includeInactive: true).FirstOrDefault(c => c.gameObject.name == name);
        }
    }
}
