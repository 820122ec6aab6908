using System.Linq;
using FrameworkEngine.Initialize;
using JetBrains.Annotations;
using UnityEngine;

namespace FrameworkEngine.SceneManagement
{
    /// <summary>
    /// The scene's entry: when the scene starts it constructs every IConstructBehaviour of the
    /// scene, then calls OnEntryStart.
    /// </summary>
    public abstract class EntryBehaviour : MonoBehaviour
    {
        [UsedImplicitly]
        private void Start()
        {
            foreach (var behaviour in FindObjectsOfType<MonoBehaviour>().OfType<IConstructBehaviour>())
            {
                behaviour.Construct();
            }

            OnEntryStart();
        }

        protected virtual void OnEntryStart()
        {
        }
    }
}
