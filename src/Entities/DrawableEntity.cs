/*
 * Wraps any SFML Drawable as an entity with a layer and a visibility switch. It never moves or
 * updates, has no game reference and an empty collision rectangle, and draws only when a drawable
 * is set and Visible is true.
 */
using SFML.Graphics;
using SFML.Window;

namespace Swapswatch.Main.Entities
{
    /// <summary>
    /// An entity that wraps an Drawable (i.e. Sprite).
    /// </summary>
    public class DrawableEntity : Entity
    {
        public Drawable Drawable
        {
            get;
            set;
        }

        public bool Visible
        {
            get;
            set;
        }

        public override FloatRect CollisionRect
        {
            get { return new FloatRect(); }
        }

        public DrawableEntity(Drawable drawable, int layer = 0)
            : base(null, new Vector2f(), 0.0f)
        {
            Drawable = drawable;
            Layer = layer;
            Visible = true;
        }

        public override void Update(float elapsedTime)
        {
        }

        public override void Draw(RenderTarget renderTarget)
        {
            if (Drawable == null || !Visible) return;
            renderTarget.Draw(Drawable);
        }
    }
}
