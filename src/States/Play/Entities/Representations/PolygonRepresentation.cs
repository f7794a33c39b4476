using Swapswatch.Main.Entities;
using SFML.Graphics;
using SFML.Window;
using System;

namespace Swapswatch.Main.States.Play.Entities.Representations
{
    /// <summary>
    /// Draws a convex polygon whose bounding rect is computed from its points.
    /// </summary>
    public class PolygonRepresentation : Representation
    {
        /// <summary>
        /// The bounding box of the displayed shape.
        /// Some shapes might have an invisible border that you'd like
        /// to ignore and therefore use separate bounds.
        /// </summary>
        protected FloatRect _rect;
        public override FloatRect Rect => _rect;

        protected ConvexShape shape;

        /// <summary>
        /// Custom rotation. If not set the rotation of the entity will be used.
        /// </summary>
        public float? Rotation { get; set; }


        /// <summary>
        /// Creates a square shape with the given outline and fill properties around the center.
        /// </summary>
        /// <param name="outlineColor">Outline color of the shape.</param>
        /// <param name="outlineThickness">Outline width of the shape.</param>
        /// <param name="fillColor">Fill color of the shape.</param>
        /// <param name="radius">Half of the side length.</param>
        public static PolygonRepresentation CreateFromRadius(Color outlineColor, float outlineThickness, Color fillColor, float radius)
        {
            return CreateFromRect(outlineColor, outlineThickness, fillColor, new FloatRect(-radius, -radius, radius * 2, radius * 2));
        }

        /// <summary>
        /// Creates a rectangular shape with the given outline and fill properties and rect.
        /// </summary>
        /// <param name="outlineColor">Outline color of the shape.</param>
        /// <param name="outlineThickness">Outline width of the shape.</param>
        /// <param name="fillColor">Fill color of the shape.</param>
        /// <param name="rect">Rectangle with width, height and position.</param>
        public static PolygonRepresentation CreateFromRect(Color outlineColor, float outlineThickness, Color fillColor, FloatRect rect)
        {
            // Corners in clockwise order, as a convex shape needs them in sequence around the
            // outline.
            return new PolygonRepresentation(outlineColor, outlineThickness, fillColor,
                new Vector2f(rect.Left, rect.Top),
                new Vector2f(rect.Left + rect.Width, rect.Top),
                new Vector2f(rect.Left + rect.Width, rect.Top + rect.Height),
                new Vector2f(rect.Left, rect.Top + rect.Height));
        }

        /// <summary>
        /// Initializes the representation.
        /// Only works for convex shapes (so no holes).
        /// </summary>
        /// <param name="outlineColor">Color of the outline.</param>
        /// <param name="outlineThickness">Width of the outline line.</param>
        /// <param name="fillColor">Color of the fill area.</param>
        /// <param name="points">Shape points.</param>
        public PolygonRepresentation(Color outlineColor, float outlineThickness, Color fillColor, params Vector2f[] points)
        {
            shape = new ConvexShape((uint)points.Length);
            Rotation = null;
            _rect = new FloatRect();
            // These starting values are overwritten below; with no points the rect ends up with
            // inverted extremes.
            _rect.Left = _rect.Top = float.MaxValue;
            _rect.Width = _rect.Height = 0;

            // Start at the opposite extremes so the first point sets every bound.
            float left = float.MaxValue;
            float top = float.MaxValue;
            float right = float.MinValue;
            float bottom = float.MinValue;

            uint pointIndex = 0;
            foreach (var point in points)
            {
                shape.SetPoint(pointIndex, point);
                
                if (point.X < left) left = point.X;
                if (point.X > right) right = point.X;
                if (point.Y < top) top = point.Y;
                if (point.Y > bottom) bottom = point.Y;
                
                pointIndex++;
            }

            _rect.Left = left;
            // Width and height come from the extremes; for a square of radius 10 this gives a rect
            // of (-10, -10, 20, 20).
            _rect.Width = right - left;
            _rect.Top = top;
            _rect.Height = bottom - top;



            shape.OutlineColor = outlineColor;
            shape.OutlineThickness = outlineThickness;
            shape.FillColor = fillColor;
        }

        private void AddPoint(Vector2f point)
        {
            var pointCount = shape.GetPointCount();
            shape.SetPointCount(pointCount + 1);
            shape.SetPoint(pointCount, point);
            Console.WriteLine("{0}: {1}", pointCount, point);
        }

        public override void Draw(Entity entity, RenderTarget renderTarget)
        {
            // With no entity the shape is drawn at the origin, using the override rotation or 0.
            if (entity == null)
            {
                shape.Position = new Vector2f();
                shape.Rotation = Rotation ?? 0;
            }
            else
            {
                shape.Position = entity.Position;
                shape.Rotation = Rotation ?? entity.Rotation;
            }
            renderTarget.Draw(shape);
        }

        public Color OutlineColor
        {
            get { return shape.OutlineColor; }
            set { shape.OutlineColor = value; }
        }

        public Color FillColor
        {
            get { return shape.FillColor; }
            set { shape.FillColor = value; }
        }

        public Vector2f Scale
        {
            get { return shape.Scale; }
            set { shape.Scale = value; }
        }
    }
}
