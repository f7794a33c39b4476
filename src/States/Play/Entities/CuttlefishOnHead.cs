/*
 * Records which color a player carries, keeping both the Color from the shared table and its
 * index, and is shown as a square with a black outline whose half side is the cuttlefish radius.
 * It starts at the origin and does nothing per frame.
 */
using Swapswatch.Main.Entities;
using Swapswatch.Main.States.Play.Entities.Representations;
using Swapswatch.Main.Helper;
using Swapswatch.Main.Sound;
using SFML.Window;
using SFML.Graphics;
using Representation = Swapswatch.Main.Entities.Representation;

namespace Swapswatch.Main.States.Play.Entities
{
    public class CuttlefishOnHead : RepresentationEntity
    {
        public Color CuttlefishColor { get; set; }
        public int CuttlefishColorIndex { get; set; }

        public CuttlefishOnHead(PlayState playState, int colorIndex)
            : base(playState, new Vector2f(), 0, PolygonRepresentation.CreateFromRadius(Color.Black, 2, Constants.COLORS[colorIndex], Constants.CUTTLEFISH_RADIUS))
        {
            // Both forms are kept so callers can compare by index or by RGB channels.
            CuttlefishColor = Constants.COLORS[colorIndex];
            CuttlefishColorIndex = colorIndex;
        }

        public override void Added()
        {
            base.Added();
        }

        public override void Removed()
        {
            base.Removed();
        }

        public override void Update(float elapsedTime)
        {
        }

        public override void Draw(RenderTarget renderTarget)
        {
            base.Draw(renderTarget);
        }
    }
}
