// Stand-in for Unity's 2D physics, rendering and text components (Physics2D, BoxCollider2D, sprites,
// LineRenderer, Camera, TMPro.TextMeshProUGUI): not Unity. Nothing is drawn; the components keep what
// the scripts set, and the linecast is real.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>The points of a drawn path.</summary>
    public class LineRenderer : Component
    {
        private Vector3[] _positions = new Vector3[0];

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, value);
        }

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;

        public Vector3 GetPosition(int index) => _positions[index];
    }

    public class Camera : Behaviour
    {
        public float aspect { get; set; }
    }

    public class Collider2D : Behaviour
    {
    }

    /// <summary>An axis-aligned box around the object's position.</summary>
    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Offset;
        [SerializeField] private Vector2 m_Size = new Vector2(1, 1);

        public Vector2 offset => m_Offset;

        public Vector2 size => m_Size;
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }

        public Collider2D collider { get; set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        /// <summary>The first point on the line from start to end inside an active box collider.</summary>
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end)
        {
            var hit = new RaycastHit2D();
            var nearest = float.MaxValue;
            foreach (var box in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (!box.enabled) continue;
                Vector2 center = box.transform.position;
                center += box.offset;
                float enter = 0f, exit = 1f;
                if (!Slab(start.x, end.x - start.x, center.x, box.size.x / 2f, ref enter, ref exit) ||
                    !Slab(start.y, end.y - start.y, center.y, box.size.y / 2f, ref enter, ref exit) ||
                    enter >= nearest) continue;
                nearest = enter;
                hit = new RaycastHit2D {point = start + (end - start) * enter, collider = box};
            }

            return hit;
        }

        private static bool Slab(float origin, float delta, float center, float extent, ref float enter, ref float exit)
        {
            if (delta == 0f) return Math.Abs(origin - center) <= extent;
            var a = (center - extent - origin) / delta;
            var b = (center + extent - origin) / delta;
            enter = Math.Max(enter, Math.Min(a, b));
            exit = Math.Min(exit, Math.Max(a, b));
            return enter <= exit;
        }
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>Only the namespace is named by the project.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
    }
}

namespace TMPro
{
    /// <summary>Stand-in for TextMesh Pro's UI text: it keeps the text it is given.</summary>
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text { get; set; }
    }
}
