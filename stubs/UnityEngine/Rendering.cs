// Stand-in for the Unity engine: blank placeholder sprites and sprite renderers (nothing is drawn).
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>Local bounds in world units, centred on the pivot.</summary>
        public Bounds bounds { get; private set; }

        Sprite() { }
        /// <summary>A blank sprite of the given size in world units.</summary>
        public static Sprite Create(string name, Vector2 size) => new Sprite { name = name, bounds = new Bounds(Vector3.zero, size) };
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        /// <summary>The sprite's size scaled by the object's scale, centred at its position; empty without a sprite.</summary>
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 s = transform.localScale, b = sprite.bounds.size, c = sprite.bounds.center;
                return new Bounds(transform.position + new Vector3(c.x * s.x, c.y * s.y, 0), new Vector3(b.x * Math.Abs(s.x), b.y * Math.Abs(s.y), 0));
            }
        }
    }
}
