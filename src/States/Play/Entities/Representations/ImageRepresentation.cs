using Swapswatch.Main.Entities;
using SFML.Graphics;
using SFML.Window;

namespace Swapswatch.Main.States.Play.Entities.Representations
{
    /// <summary>
    /// Draws a texture centred on the entity; the collision rect is kept apart from the image size.
    /// </summary>
    public class ImageRepresentation : Representation
    {
        /// <summary>
        /// The bounding box of the displayed image.
        /// Some images might have an invisible border that you'd like
        /// to ignore and therefore use separate bounds.
        /// </summary>
        protected FloatRect _rect;
        public override FloatRect Rect => _rect;

        protected Sprite sprite;

        /// <summary>
        /// Custom real world position to display the image at.
        /// If not set the center of the entity will be used.
        /// </summary>
        public Vector2f? Position;

        /// <summary>
        /// Custom rotation. If not set the rotation of the entity will be used.
        /// </summary>
        public float? Rotation;


        public static ImageRepresentation FromRadius(Texture texture, float radius)
        {
            // A square rect of side 2 * radius centred on the entity, e.g. radius 20 gives (-20,
            // -20, 40, 40).
            return new ImageRepresentation(texture, new FloatRect(-radius, -radius, radius * 2, radius * 2));
        }

        /// <summary>
        /// Initializes the representation.
        /// </summary>
        /// <param name="texture">Image to display.</param>
        /// <param name="rect">Bounding box.</param>
        public ImageRepresentation(Texture texture, FloatRect rect)
        {
            sprite = new Sprite(texture);
            // Centring the origin makes position and rotation refer to the middle of the image.
            sprite.Origin = new Vector2f(texture.Size.X/2, texture.Size.Y/2);
            _rect = rect;
        }

        public Texture Texture
        {
            get => sprite.Texture;
            set => sprite.Texture = value;
        }

        public override void Draw(Entity entity, RenderTarget renderTarget)
        {
            // A null override falls back to the entity each draw, so setting it back to null
            // restores following.
            sprite.Position = Position ?? entity.Position;
            sprite.Rotation = Rotation ?? entity.Rotation;
            renderTarget.Draw(sprite);
        }
    }
}
