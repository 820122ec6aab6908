using UnityEngine;

namespace Assets.Script.Game.Character
{
    /// <summary>
    /// The hit box of a deer: it sits beside a BoxCollider2D, and its parent is the deer's root.
    /// </summary>
    public class ProjectileTarget : MonoBehaviour
    {
    }
}
