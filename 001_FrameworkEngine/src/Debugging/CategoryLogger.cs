using System;
using UnityEngine;

namespace FrameworkEngine.Debugging
{
    /// <summary>
    /// Writes messages under its category through Debug.Log.
    /// </summary>
    [Serializable]
    public class CategoryLogger
    {
        [SerializeField] private string m_Category = default;

        public void Log(string message)
        {
            Debug.Log(message: $"[{m_Category}] {message}");
        }
    }
}
