using UnityEngine;

namespace GameEngine.Shared
{
    public static class LayerMasks
    {
        /// <summary>
        /// Mask for the Default layer (0)
        /// </summary>
        public static readonly LayerMask Default = 1 << LayerMask.NameToLayer("Default");

        /// <summary>
        /// Mask for the TransparentFx layer (1)
        /// </summary>
        public static readonly LayerMask TransparentFx = 1 << LayerMask.NameToLayer("TransparentFX");

        /// <summary>
        /// Mask for the IgnoreRaycast layer (2)
        /// </summary>
        public static readonly LayerMask IgnoreRaycast = 1 << LayerMask.NameToLayer("Ignore Raycast");

        /// <summary>
        /// Mask for the Water layer (4)
        /// </summary>
        public static readonly LayerMask Water = 1 << LayerMask.NameToLayer("Water");

        /// <summary>
        /// Mask for the UI layer (5)
        /// </summary>
        public static readonly LayerMask UI = 1 << LayerMask.NameToLayer("UI");
    }
}
