/*
 * A pickup entity drawn as a colored head over a spinning second sprite, both textures picked by a
 * color index into the shared color tables. Update turns the spinner by elapsed time, and Draw
 * places it 15 units below the entity before drawing the head, so the head ends up on top.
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
    public class Cuttlefish : RepresentationEntity
    {
        private ImageRepresentation spinner;

        public Cuttlefish(PlayState playState, Vector2f position, int colorIndex)
            : base(playState, position, 0, ImageRepresentation.FromRadius(GetCorrectHeadTexture(playState.Game, colorIndex), Constants.CUTTLEFISH_RADIUS))
        {
            CuttlefishColor = Constants.COLORS[colorIndex];
            CuttlefishColorIndex = colorIndex;

            // The spinner's own bounds are left empty; the entity's bounds come from the
            // radius-based head representation passed to the base constructor.
            spinner = new ImageRepresentation(GetCorrectSpinnerTexture(playState.Game, colorIndex), new FloatRect());
            spinner.Rotation = 0;

            Layer = PlayState.Layers.Everything;
        }

        public Color CuttlefishColor { get; set; }

        public int CuttlefishColorIndex { get; set; }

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
            // SFML rotation is in degrees, so the spinner turns 50 degrees per second; a 0.1 s
            // frame adds 5.
            spinner.Rotation += elapsedTime * 50;
        }

        public override void Draw(RenderTarget renderTarget)
        {
            // Setting the spinner's explicit Position overrides the entity position it would
            // otherwise use.
            spinner.Position = Position + new Vector2f(0, 15);
            spinner.Draw(this, renderTarget);
            base.Draw(renderTarget);
        }

        private static Texture GetCorrectHeadTexture(Game game, int colorIndex)
        {
            return game.LoadTexture("head_" + Constants.COLOR_NAMES[colorIndex] + ".png");
        }

        private static Texture GetCorrectSpinnerTexture(Game game, int colorIndex)
        {
            return game.LoadTexture("spinnaz_" + Constants.COLOR_NAMES[colorIndex] + ".png");
        }
    }
}
