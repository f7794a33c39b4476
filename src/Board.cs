/*
 * Provides the play field's moving background and two pixel lookups: obstacle collision and colour
 * lookup. The constructor loads four textures through Game.LoadTexture and keeps Image copies of
 * the colour map and the obstacle map so their pixels can be read directly. Each Update advances
 * the shared rotation and translation fields. Those fields both place the blurred sprite and drive
 * rotatePosition, so GetColorIndexAtPoint samples the colour map under the same motion as the
 * picture on screen. The obstacle map is drawn and tested unmoved, in window coordinates.
 */
using System;
using Swapswatch.Main.Entities;
using SFML.Window;
using SFML.Graphics;
using Swapswatch.Main.States.Play;
using Swapswatch.Main.Sound;
using Swapswatch.Main.Helper;

namespace Swapswatch.Main
{
    public class Board : Entity
    {
        private Sprite sprite;
        private Sprite obstacleSprite;
        private Sprite backgroundSprite;
        private Sprite spriteWithBlur;
        private Image colorMapImage;
        private Image obstaclesImage;
        
        /// <summary>
        /// Radians, which Update converts to degrees for SFML; it starts at -π/4 and grows by 0.05
        /// per second.
        /// </summary>
        float rotation;
        private Transform transform = new Transform();
        /// <summary>
        /// Rotation pivot in sprite-local pixels, (1024, 768); it is also added back into the
        /// sprite position, so the pivot sits at origin + translation on screen.
        /// </summary>
        private Vector2f origin = new Vector2f(Constants.TARGET_WIDTH, Constants.TARGET_HEIGHT);
        private Vector2f translation = new Vector2f(-512, -384);
        private Vector2f direction = new Vector2f(-1, -1);

        public Board(Game game, PlayState playState)
            : base(game, new Vector2f(0,0), 0.0f)
        {
            Texture colorMapTexture = game.LoadTexture("final_bg.png");
            colorMapImage = colorMapTexture.CopyToImage();
            sprite = new Sprite(colorMapTexture);
            Texture textureWithBlur = game.LoadTexture("final_bg_withblur.png");
            spriteWithBlur = new Sprite(textureWithBlur);
            Texture backgroundFilterTexture = game.LoadTexture("background_filter.png");
            backgroundSprite = new Sprite(backgroundFilterTexture);
            Texture obstaclesTexture = game.LoadTexture("map.png");
            obstaclesImage = obstaclesTexture.CopyToImage();
            obstacleSprite = new Sprite(obstaclesTexture);
            rotation = (float)(-Math.PI / 4);

            Layer = PlayState.Layers.Background;
        }

        public override void Draw(RenderTarget renderTarget)
        {
            renderTarget.Draw(spriteWithBlur);
            renderTarget.Draw(backgroundSprite);
            renderTarget.Draw(obstacleSprite);
        }

        public override void Update(float elapsedTime)
        {
            rotation += elapsedTime * 0.05f;
            // Both components share one direction sign, so X and Y move together at 15 pixels per
            // second each. From (-512, -384) moving (-1, -1), X reaches -800 after about 19.2 s,
            // with Y near -672. The sign then flips and X heads back until it passes -400, while Y
            // follows within the same 400-pixel span.
            translation += direction * elapsedTime * 15;
            // Testing the direction as well as the bound stops a second flip on the next frame
            // while X is still past the bound.
            if (translation.X < -800 && direction.X == -1)
            {
                direction = -direction;
            }
            if (translation.X > -400 && direction.X == 1)
            {
                direction = -direction;
            }

            spriteWithBlur.Origin = origin;
            spriteWithBlur.Rotation = rotation * MathHelper.RAD_TO_DEG;
            spriteWithBlur.Position = origin + translation;
        }

        private bool IsColliding(uint x, uint y)
        {
            // The bounds are checked first, so GetPixel is never called with coordinates off the
            // image.
            return x >= 0 && x < obstaclesImage.Size.X && y >= 0 && y < obstaclesImage.Size.Y && obstaclesImage.GetPixel(x, y).A > 0;
        }


        /// <summary>
        /// Samples only the outline of rect, including its last row and column. A rect at (10, 20)
        /// sized 5 by 4 checks columns 10–14 on rows 20 and 23, then rows 20–23 on columns 10 and
        /// 14. A pixel counts as an obstacle when its alpha is above zero. An obstacle lying wholly
        /// inside the outline is not seen.
        /// </summary>
        public bool IsColliding(FloatRect rect)
        {
            uint left = (uint)rect.Left;
            uint right = (uint)(rect.Left + rect.Width - 1);
            uint top = (uint)(rect.Top);
            uint bottom = (uint)(rect.Top + rect.Height - 1);

            // check top and bottom border
            for (uint x = left; x <= right; x++)
            {
                if (IsColliding(x, top) || IsColliding(x, bottom))
                    return true;
            }

            // check left and right border
            for (uint y = top; y <= bottom; y++)
            {
                if (IsColliding(left, y) || IsColliding(right, y))
                    return true;
            }

            return false;
        }

        public override FloatRect CollisionRect
        {
            // The board's collisions come from IsColliding on its obstacle pixels, not from this
            // rectangle.
            get { return new FloatRect(); }
        }

        /// <summary>
        /// Maps position through rotatePosition into colour-map pixels. It returns the index in
        /// Constants.COLORS whose RGB equals that pixel exactly, ignoring alpha. Points outside the
        /// image, or pixels matching no palette entry, give -1.
        /// </summary>
        public int GetColorIndexAtPoint(Vector2f position) {
            Vector2f rotatedPosition = rotatePosition(position);
            if (rotatedPosition.X >= 0 && rotatedPosition.X < colorMapImage.Size.X && rotatedPosition.Y >= 0 && rotatedPosition.Y < colorMapImage.Size.Y) {
                Color c = colorMapImage.GetPixel((uint)rotatedPosition.X, (uint)rotatedPosition.Y);
                for (int i = 0; i < Constants.COLORS.Length; i++) {
                    Color compareColor = Constants.COLORS[i];
                    if (compareColor.R == c.R && compareColor.G == c.G && compareColor.B == c.B) {
                        return i;
                    }
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Undoes the blurred sprite's transform. It subtracts the on-screen pivot (origin +
        /// translation), turns the offset back by rotation using polar form, then adds origin to
        /// land in image pixels. With rotation 0 and translation (-512, -384), window point (100,
        /// 100) gives offset (-412, -284) and image pixel (612, 484).
        /// </summary>
        private Vector2f rotatePosition(Vector2f position) {
            Vector2f normalized = position - origin - translation;
            float angle = (float)Math.Atan2(normalized.Y, normalized.X) - rotation;
            float radius = (float)Math.Sqrt(normalized.X * normalized.X + normalized.Y * normalized.Y);
            return new Vector2f((float)Math.Cos(angle), (float)Math.Sin(angle)) * radius + origin;
        }
    }
}
