/*
 * Runs one two-player round: SetUp builds the board, white side borders, two players, the
 * cuttlefish for each colour and mirrored pairs of monsters, and drops each cuttlefish and each
 * first monster of a pair at a random spot where it does not collide. Each frame, Update advances
 * every entity in EntityList and Draw clears the screen to grey and draws them. PlayerWon records
 * the winner and adds a translucent overlay with centred result text. Once GameOver holds, Space,
 * Return or a gamepad Start button replaces this state with a fresh PlayState. The key handler
 * hooked in SetUp is removed in TearDown, so a discarded state stops reacting to keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Swapswatch.Main;
using SFML.Window;
using SFML.Graphics;
using Swapswatch.Main.Entities;
using Swapswatch.Main.States.Play.Entities;
using Swapswatch.Main.Sound;
using XInputDotNetPure;

namespace Swapswatch.Main.States.Play
{
    public class PlayState : GameState
    {
        /// <summary>
        /// Added to EntityList in SetUp without going through AddEntity, so its Added hook is not
        /// called there.
        /// </summary>
        public Board board;
        public EntityList<Entity> EntityList { get; set; }
        /// <summary>
        /// Holds the cuttlefish a second time, alongside EntityList, so they can be kept apart from
        /// the other entities.
        /// </summary>
        protected EntityList<Cuttlefish> CuttlefishList { get; set; }
        public List<Player> Players { get; protected set; }
        public Player wonPlayer; // if not null the game is won by this Player
        private bool noWinner = false; // true if the game is drawn
        /// <summary>
        /// Also gates the restart input in Update and WindowOnKeyPressed.
        /// </summary>
        public bool GameOver { get { return wonPlayer != null || noWinner; } } // checks if the game is won by either player
        public Font Font { get; private set; }

        public PlayState(Game game) : base(game)
        {
            // Each new PlayState, including one made by a restart, loads its own font. The result
            // texts in PlayerWon use it.
            Font = Game.LoadFont("chibi_sans_serif_next.ttf");
            EntityList = new EntityList<Entity>();
            CuttlefishList = new EntityList<Cuttlefish>();
            Players = new List<Player>();
            wonPlayer = null;
            noWinner = false;
        }

        /// <summary>
        /// These values are passed to DrawableEntity together with what it draws: borders, the
        /// end-of-round overlay and the result texts above it.
        /// </summary>
        public class Layers
        {
            public const int Background = 1;
            public const int Borders = 2;
            public const int Everything = 3; // Layer for most entities
            public const int Overlay = 9;
            public const int TopmostText = 11; // Layer for the winning text etc.
        }

        /// <summary>
        /// Use this rather than EntityList.Add when the entity needs its Added hook. RemoveEntity
        /// does the matching Removed call.
        /// </summary>
        public void AddEntity(Entity entity)
        {
            EntityList.Add(entity);
            entity.Added();
        }

        public void RemoveEntity(Entity entity)
        {
            EntityList.Remove(entity);
            entity.Removed();
        }
        public override void SetUp()
        {
            float playerYPos = 384;
            board = new Board(Game, this);
            EntityList.Add(board);

            // Both border strips are 6400 pixels wide (the 64-pixel texture scaled by 100). The
            // left one ends at x = 0 and the right one starts at TARGET_WIDTH, so together they
            // cover everything outside the play width.
            AddBorders();

            var player0 = new Player(this, "Player 1", new Vector2f(60, playerYPos), Keyboard.Key.W, Keyboard.Key.S,
                Keyboard.Key.A, Keyboard.Key.D,
                PlayerIndex.One);
            AddEntity(player0);
            Players.Add(player0);

            var player1 = new Player(this, "Player 2", new Vector2f(964, playerYPos), Keyboard.Key.Up, Keyboard.Key.Down,
                Keyboard.Key.Left, Keyboard.Key.Right,
                PlayerIndex.Two);
            AddEntity(player1);
            Players.Add(player1);

            // Players execute logic when colliding with the other player
            player0.OtherPlayer = player1;
            // The link goes both ways, so each player can react when it collides with the other.
            player1.OtherPlayer = player0;

            for (int i = 0; i < Constants.COLORS.Length; i++)
            {
                for (int j = 0; j < Constants.CUTTLEFISH_PER_COLOR; j++)
                {
                    AddCuttlefish(i);
                }
            }
            // Monsters come in mirrored pairs, so this makes MONSTER_COUNT / 2 pairs. Integer
            // division drops the odd one: a count of 7 gives 3 pairs, or 6 monsters.
            for (int i = 0; i < Constants.MONSTER_COUNT / 2; i++)
            {
                AddMonsters();
            }
            // Hooked here and removed in TearDown. Without the removal, a replaced state would
            // still restart the game or close the window on key presses.
            Window.KeyPressed += WindowOnKeyPressed;

            // when level just startet play an appropriate sound
            SoundManager.Instance.PlaySound(SoundEvent.Start);
        }

        private void AddBorders()
        {
            RenderTexture borderTexture = new RenderTexture(64, 64); // create a 64x64 texture
            borderTexture.Clear(Color.White); // draw it white
            borderTexture.Display();
            // The image is copied into its own Texture so the sprites stay valid after the
            // RenderTexture is disposed on the next line.
            Texture tex = new Texture(borderTexture.Texture); // create a texture from texture
            borderTexture.Dispose(); // save memory
            
            Sprite leftBorderSprite = new Sprite(tex);
            leftBorderSprite.Scale = new Vector2f(100, 100);
            leftBorderSprite.Position = new Vector2f(-leftBorderSprite.Texture.Size.X * leftBorderSprite.Scale.X, 0);
            EntityList.Add(new DrawableEntity(leftBorderSprite, Layers.Borders));

            Sprite rightBorderSprite = new Sprite(tex);
            rightBorderSprite.Scale = leftBorderSprite.Scale;
            rightBorderSprite.Position = new Vector2f(Constants.TARGET_WIDTH, 0);
            EntityList.Add(new DrawableEntity(rightBorderSprite, Layers.Borders));
        }

        public override void TearDown()
        {
            Window.KeyPressed -= WindowOnKeyPressed;
        }

        public override void Update(float elapsedTime)
        {
            // Entities are updated first, so a win reached during this update enables the gamepad
            // check in the same frame.
            EntityList.Update(elapsedTime);
            if (GameOver)
            {
                CheckGameOverButton(PlayerIndex.One);
                CheckGameOverButton(PlayerIndex.Two);
            }
        }
        /// <summary>
        /// Each cuttlefish is made at the origin and marked solid before FindFreePosition tests
        /// spots for it. It is then added to both lists.
        /// </summary>
        public void AddCuttlefish(int colorIndex) 
                    {
            Cuttlefish cuttlefish = new Cuttlefish(this, new Vector2f(), colorIndex);
            cuttlefish.Solid = true;
            Vector2f targetPosition = FindFreePosition(cuttlefish);
            cuttlefish.Set(targetPosition.X, targetPosition.Y);
            AddEntity(cuttlefish);
            CuttlefishList.Add(cuttlefish);
        }

        public void AddMonsters()
        {
            Monster monster = AddMonster();
            // The partner mirrors the first monster across the vertical centre line at the same
            // height. For example, with a width of 1024 and x = 100, the partner goes to 924. A
            // given position bypasses FindFreePosition, so the mirrored spot is not checked for
            // collisions.
            AddMonster(new Vector2f(Constants.TARGET_WIDTH - monster.Position.X, monster.Position.Y));
        }

        public Monster AddMonster(Vector2f? position = null)
        {
            // When no position is given, the monster is made at the origin first so
            // FindFreePosition has an entity to test. StartPosition then keeps the chosen spot.
            var monster = new Monster(this, position ?? new Vector2f());
            if (position == null)
            {
                position = FindFreePosition(monster);
            }
            monster.Set(position.Value.X, position.Value.Y);
            monster.StartPosition = (Vector2f)position;
            AddEntity(monster);
            return monster;
        }

        public Vector2f FindFreePosition(Entity entity)
        {
            float xPos, yPos;
            do
            {
                // The range keeps the collision box, which sits CollisionRect.Left past the
                // position, inside the screen. For example, with Left 4, Width 20 and a width of
                // 1024, x falls between -4 and 1000, so the box spans 0 to 1024.
                xPos = Game.Random(-entity.CollisionRect.Left, Constants.TARGET_WIDTH - (entity.CollisionRect.Left + entity.CollisionRect.Width));
                yPos = Game.Random(-entity.CollisionRect.Top, Constants.TARGET_HEIGHT - (entity.CollisionRect.Top + entity.CollisionRect.Height));
            } while (entity.CheckCollision(xPos, yPos));
            return new Vector2f(xPos, yPos);
        }

        private void WindowOnKeyPressed(object sender, KeyEventArgs args)
        {
            if (GameOver)
            {
                if (args.Code == Keyboard.Key.Space || args.Code == Keyboard.Key.Return)
                {
                    // If the space or enter key is pressed the game is restarted
                    Restart(); // restarting the level basically creates a new PlayState and "NextState=PlayState"
                }
            }
            // Escape is checked outside the GameOver test, so it closes the window at any time.
            if (args.Code == Keyboard.Key.Escape)
            {
                Window.Close();
            }
        }

        private void CheckGameOverButton(PlayerIndex playerIndex)
        {
            // The gamepad is polled only while GameOver holds, from Update. A pad that is not
            // connected is skipped.
            GamePadState gamePadState = GamePad.GetState(playerIndex);
            if (gamePadState.IsConnected)
            {
                if (gamePadState.Buttons.Start == ButtonState.Pressed)
                {
                    // If the start button is pressed the game is restarted
                    Restart(); // restarting the level basically creates a new PlayState and "NextState=PlayState"
                }
            }
        }

        private void Restart()
        {
            // The new state starts with empty lists and no winner, so nothing from this round
            // carries over.
            Game.SwitchToGameState(new PlayState(Game));
        }

        public void PlayerWon(Player player, string reason)
        {
            // first save the player that won so that other functions can access it
            wonPlayer = player;

            // now adding a text telling the game over screen
            Text whoWonText = new Text(wonPlayer.Name + " won!", Font, 72);
            whoWonText.Color = Color.Black;
            var bounds = whoWonText.GetLocalBounds();
            whoWonText.Position = new Vector2f(Constants.TARGET_WIDTH / 2 - (bounds.Width / 2f),
                Constants.TARGET_HEIGHT / 2 - (bounds.Height / 2f));

            Text reasonText = new Text(reason, Font, 24);
            reasonText.Color = Color.Black;
            var reasonBounds = reasonText.GetLocalBounds();
            // The reason is centred horizontally and placed 20 pixels below the bottom of the
            // "won" text, using that text's bounds before they are overwritten below.
            reasonText.Position = new Vector2f(Constants.TARGET_WIDTH / 2 - (reasonBounds.Width/2), whoWonText.Position.Y + bounds.Height + 20);

            Text pressStartText = new Text("Press <Start> on any gamepad or <Space> on a keyboard to restart.", Font, 18);
            pressStartText.Color = Color.Black;
            bounds = pressStartText.GetLocalBounds();
            // The hint is centred horizontally, with its bottom 4 pixels above the lower screen
            // edge.
            pressStartText.Position = new Vector2f(Constants.TARGET_WIDTH / 2 - (bounds.Width / 2f),
                 Constants.TARGET_HEIGHT - bounds.Height - 4);

            // This full-screen rectangle is drawn on the Overlay layer, with the three texts on
            // TopmostText.
            RectangleShape gameOverRectangle = new RectangleShape(new Vector2f(Constants.TARGET_WIDTH, Constants.TARGET_HEIGHT));
            gameOverRectangle.FillColor = new Color(255, 255, 255, 130); // white transparent
            AddEntity(new DrawableEntity(gameOverRectangle, Layers.Overlay));
            AddEntity(new DrawableEntity(whoWonText, Layers.TopmostText));
            AddEntity(new DrawableEntity(reasonText, Layers.TopmostText));
            AddEntity(new DrawableEntity(pressStartText, Layers.TopmostText));

            SoundManager.Instance.PlaySound(SoundEvent.Win);
        }

        public override void Draw()
        {
            // The screen is cleared every frame before the entities draw over it.
            Window.Clear(new Color(210, 210, 210)); // light grey
            EntityList.Draw(Window);
        }
    }
}
