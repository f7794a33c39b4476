/*
 * Abstract base for one game screen: it keeps the owning Game and its render window, and
 * subclasses supply set-up, tear-down, per-frame update and drawing.
 */
using SFML.Graphics;

namespace Swapswatch.Main.States
{
    public abstract class GameState
    {
        public Game Game { get; private set; }
        public RenderWindow Window { get; private set; }

        protected GameState(Game game)
        {
            Game = game;
            Window = game.Window;
        }

        public abstract void SetUp();

        public abstract void TearDown();

        public abstract void Update(float elapsedTime);

        public abstract void Draw();
    }
}
