/*
 * A player-controlled turret that moves by keyboard or by the matching XInput gamepad, shoots
 * while it carries a cuttlefish, and fills per-color progress bars by standing on board fields of
 * the carried color. Update polls the gamepad first, counts down the shot cooldown, applies
 * deceleration and then acceleration to a velocity capped at unit length, and resolves movement
 * one axis at a time. Touching a cuttlefish puts it on the head and returns any earlier one to the
 * play state. Projectile hits knock it off, monster hits add tickets until the other player wins,
 * and filling every bar wins the game.
 */
using Swapswatch.Main.Entities;
using Swapswatch.Main.Sound;
using Swapswatch.Main.States.Play.Entities.Representations;
using Swapswatch.Main.Helper;
using XInputDotNetPure;
using SFML.Graphics;
using SFML.Window;
using Text = SFML.Graphics.Text;

namespace Swapswatch.Main.States.Play.Entities
{
    public class Player : RepresentationEntity
    {
        /// <summary>
        /// Left-stick deflection below this magnitude counts as no movement.
        /// </summary>
        private const double DEAD_ZONE = 0.3;
        /// <summary>
        /// Minimum aim magnitude that fires a shot; keyboard directions always have length 1 and
        /// pass it.
        /// </summary>
        private const double SHOOT_MIN_LENGTH = 0.5;

        /// <summary>
        /// The constructor passes an ImageRepresentation, so this is what texture swaps go through.
        /// </summary>
        public ImageRepresentation ImageRepresentation => representation as ImageRepresentation;
        
        public string Name { get; protected set; }

        protected Keyboard.Key keyUp;
        protected Keyboard.Key keyDown;
        protected Keyboard.Key keyLeft;
        protected Keyboard.Key keyRight;

        protected Vector2f velocity;

        private Vector2f directionGamepad;
        /// <summary>
        /// Aim direction used for shooting. On keyboard it is set to the last nonzero movement
        /// direction and is not cleared when keys are released, so keyboard players keep firing
        /// that way whenever the cooldown and a carried cuttlefish allow.
        /// </summary>
        private Vector2f targetDirectionGamepad;
    
        private Vector2f lookDirection;

        /// <summary>
        /// Collection progress per color, each kept within 0..1, indexed like Constants.COLORS.
        /// </summary>
        private float[] colors;
        private const float BAR_OFFSET = 5;
        private const float BAR_WIDTH = 90;
        private const float BAR_HEIGHT = 10;

        public CuttlefishOnHead CuttlefishOnHead;
        /// <summary>
        /// Seconds until the next shot; Shoot refuses while this is positive and resets it to
        /// SHOOT_COUNTDOWN after firing.
        /// </summary>
        public float nextShotReady;

        public RectangleShape guiBox;
        /// <summary>
        /// Colored fill bars whose width follows progress, drawn over the full-width black bars in
        /// guiBoxColorsBlack.
        /// </summary>
        public RectangleShape[] guiBoxColors;
        public RectangleShape[] guiBoxColorsBlack;

        /// <summary>
        /// Accumulated seconds with nonzero velocity; the player is not chased until this reaches
        /// 5.
        /// </summary>
        public float MovingTime = 0;
        public int ParkingTickets = 0;
        /// <summary>
        /// Counts down every frame; while it is positive the player is not chased. A monster hit
        /// sets it to 2.
        /// </summary>
        public float InvincibleTime = 0;
        public Text lifeText;

        public bool HasFinishedColors { get; set; }

        public Player OtherPlayer { get; set; }

        /// <summary>
        /// Reflects the state stored by the most recent UpdateGamepad call.
        /// </summary>
        private bool gamepadConnected => previousState.IsConnected;

        public GamePadState previousState;
        public PlayerIndex playerIndex;

        /// <summary>
        /// Recomputed in every Update: true only on a colored field that differs from the carried
        /// color, after 5 s of movement and outside invincibility.
        /// </summary>
        public bool ChaseMe = false;

        public Player(PlayState playState, string name, Vector2f position,
            Keyboard.Key keyUp, Keyboard.Key keyDown, Keyboard.Key keyLeft, Keyboard.Key keyRight,
            PlayerIndex playerIndex)
            : base(playState, position, 0, ImageRepresentation.FromRadius(GetCorrectTexture(playState.Game, -1), Constants.PLAYER_RADIUS))
        {
            Name = name;

            this.keyUp = keyUp;
            this.keyDown = keyDown;
            this.keyLeft = keyLeft;
            this.keyRight = keyRight;
            this.playerIndex = playerIndex;

            directionGamepad = new Vector2f();
            targetDirectionGamepad = new Vector2f();

            lookDirection = new Vector2f(1, 0);

            nextShotReady = 0;

            Solid = true;

            var count = Constants.COLORS.Length;

            guiBoxColors = new RectangleShape[count];
            guiBoxColorsBlack = new RectangleShape[count];
            colors = new float[count];

            for (int i = 0; i < count; i++)
            {
                colors[i] = 0;

                guiBoxColors[i] = new RectangleShape(new Vector2f(0,0));
                guiBoxColors[i].FillColor = Constants.COLORS[i];

                guiBoxColorsBlack[i] = new RectangleShape(new Vector2f(BAR_WIDTH, BAR_HEIGHT));
                guiBoxColorsBlack[i].FillColor = Color.Black;

                // Adding 0 only sizes the bar and recomputes HasFinishedColors; with every bar at
                // 0 this cannot report a win.
                AddColor(i, 0);
            }

            // The box fits one bar per color plus spacing: with 3 colors the height is 5 + 3 * (10
            // + 5) = 50, and the width of 100 is the 90 bar plus 5 on each side.
            guiBox = new RectangleShape(new Vector2f(100, BAR_OFFSET + Constants.COLORS.Length * (BAR_HEIGHT + BAR_OFFSET)));
            guiBox.FillColor = new Color(0, 0, 0, 120);

            lifeText = new Text("", playState.Font);

            Layer = PlayState.Layers.Everything;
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
            if(playState.GameOver)
            {
                return;
            }

            // The gamepad is polled first so the aim vector and connection flag are current for
            // the shot check and movement below.
            UpdateGamepad();
            if (nextShotReady > 0)
            {
                nextShotReady -= elapsedTime;
            }
            // Squared lengths are compared: 0.5 squared is 0.25, so a stick pushed halfway or more
            // tries to fire, and Shoot still enforces the cooldown and a carried cuttlefish.
            if (targetDirectionGamepad.LengthSquared() > (SHOOT_MIN_LENGTH * SHOOT_MIN_LENGTH))
            {
                Shoot(targetDirectionGamepad);
            }

            Vector2f direction = new Vector2f();
            if (gamepadConnected)
            {
                // The stick vector is normalized, so any deflection past the dead zone gives full
                // acceleration.
                direction = directionGamepad.GetNormalized();
            }
            else
            {
                if (Keyboard.IsKeyPressed(keyLeft))
                {
                    direction.X -= 1;
                }
                if (Keyboard.IsKeyPressed(keyRight))
                {
                    direction.X += 1;
                }
                if (Keyboard.IsKeyPressed(keyUp))
                {
                    direction.Y -= 1;
                }
                if (Keyboard.IsKeyPressed(keyDown))
                {
                    direction.Y += 1;
                }
                // Normalizing keeps diagonals as fast as straight moves: (1,1) becomes about
                // (0.71,0.71).
                direction = direction.GetNormalized();

                if (direction.LengthSquared() > 0)
                {
                    targetDirectionGamepad = direction;
                    lookDirection = targetDirectionGamepad.GetNormalized();
                    Rotation = lookDirection.AngleSprite();
                }
            }

            float currentSpeed = velocity.Length();

            if (currentSpeed > 0)
            {
                // Friction lowers the speed linearly; if the speed would drop to zero or below,
                // the velocity is zeroed rather than reversed.
                currentSpeed -= Constants.PLAYER_DEACCELERATION * elapsedTime;

                if (currentSpeed <= 0)
                {
                    velocity.X = 0;
                    velocity.Y = 0;
                }
                else
                {
                    velocity = velocity.GetNormalized();
                    velocity *= currentSpeed;
                }
            }

            // Acceleration is added after friction, so this frame's input is not reduced by the
            // friction step.
            velocity += direction * Constants.PLAYER_ACCELERATION * elapsedTime;

            if (velocity.LengthSquared() > 0)
            {
                MovingTime += elapsedTime;
            }

            // Capping velocity at unit length limits each step to PLAYER_SPEED times elapsed time.
            if (velocity.LengthSquared() > 1)
            {
                velocity = velocity.GetNormalized();
            }

            float moveForce = Constants.PLAYER_SPEED * elapsedTime;

            float deltaX = velocity.X * moveForce;
            float deltaY = velocity.Y * moveForce;

            float newX = Position.X + deltaX;
            float newY = Position.Y + deltaY;

            var collisionEntities = GetIntersectingEntities(newX, newY);
            if(collisionEntities.Count > 0)
            {
                // Only the first cuttlefish found is picked up in a frame.
                var collidingCuttlefish = collisionEntities.Find(entity => entity is Cuttlefish) as Cuttlefish;
                if(collidingCuttlefish != null)
                {
                    CollidedWithCuttlefish(collidingCuttlefish);
                }
            }

            // Each axis is tested on its own, so a blocked axis is cancelled while the other still
            // moves, letting the player slide along obstacles.
            if (CheckCollision(newX, Position.Y))
            {
                newX = Position.X;
            }
            if (CheckCollision(Position.X, newY))
            {
                newY = Position.Y;
            }

            Move(newX - Position.X, newY - Position.Y);

            // Dont chase the player if he's on the same field as the monster.
            // The monster should only chase him, if he collects new colors by accident ;)
            ChaseMe = false;
            // Board color under the player; -1 is treated as no colored field.
            int fieldColor = ColorIndex;
            int carriedColor = -1;
            if (CuttlefishOnHead != null)
                carriedColor = CuttlefishOnHead.CuttlefishColorIndex;

            if (fieldColor != -1)
            {
                // On the carried color the bar fills at PLAYER_COLLECTION_SPEED per second; on any
                // other color, or when carrying nothing, the player becomes a chase target.
                if (carriedColor == fieldColor)
                    AddColor(fieldColor, elapsedTime * Constants.PLAYER_COLLECTION_SPEED);
                else
                    ChaseMe = true;
            }

            // This keeps decreasing below zero, which the > 0 test treats as not invincible.
            InvincibleTime -= elapsedTime;
            if (MovingTime < 5.0f || InvincibleTime > 0.0f)
                ChaseMe = false;
        }

        /// <summary>
        /// Handles collision with cuttlefish by removing it from the world
        /// and putting it on this player's head.
        /// </summary>
        /// <param name="collidingCuttlefish">The cuttlefish the player ran into.</param>
        private void CollidedWithCuttlefish(Cuttlefish collidingCuttlefish)
        {
            // The cuttlefish leaves the world before being worn, so later collision checks no
            // longer find it.
            playState.RemoveEntity(collidingCuttlefish);

            DonCuttlefish(collidingCuttlefish);
            
        }

        private void LoseCuttlefish()
        {
            // Nothing is carried, so there is nothing to return.
            if (CuttlefishOnHead == null)
                return;
            // The dropped color goes back to the play state by index, and the plain turret texture
            // is restored.
            playState.AddCuttlefish(CuttlefishOnHead.CuttlefishColorIndex);
            CuttlefishOnHead = null;
            ImageRepresentation.Texture = GetCorrectTexture(playState.Game, -1);
        }

        private void DonCuttlefish(Cuttlefish collidingCuttlefish)
        {
            // The cuttlefish already worn is dropped first, so a player carries at most one and
            // picking up another swaps them.
            LoseCuttlefish();

            CuttlefishOnHead = new CuttlefishOnHead(playState, collidingCuttlefish.CuttlefishColorIndex);
            ImageRepresentation.Texture = GetCorrectTexture(playState.Game, CuttlefishOnHead.CuttlefishColorIndex);

            SoundManager.Instance.PlaySound(SoundEvent.PickupCuddlefish);
        }

        /// <summary>
        /// -1 selects the plain turret texture; other indices select the colored variant by its
        /// name in COLOR_NAMES.
        /// </summary>
        private static Texture GetCorrectTexture(Game game, int colorIndex)
        {
            if (colorIndex == -1)
                return game.LoadTexture("cuddleturret.png");
            return game.LoadTexture("cuddleturret_" + Constants.COLOR_NAMES[colorIndex] + ".png");
        }

        public void Shoot(Vector2f direction)
        {
            if (nextShotReady > 0)
            {
                return;
            }

            if (CuttlefishOnHead == null)
            {
                return;
            }

            // The shot spawns 45 units along the aim vector; from (100,100) aiming (1,0) it starts
            // at (145,100). Gamepad aim vectors are not normalized here, so a partly pushed stick
            // spawns it closer.
            var projectilePosition = Position + direction * 45;
            var projectile = new Projectile(playState, projectilePosition, direction, Constants.PROJECTILE_SPEED, this);
            playState.AddEntity(projectile);
            
            nextShotReady = Constants.SHOOT_COUNTDOWN;

            SoundManager.Instance.PlaySound(SoundEvent.Shoot);
        }

        public override void Draw(RenderTarget renderTarget)
        {
            // The box is centered horizontally on the player, with its bottom edge 30 units above
            // the player's position.
            guiBox.Position = Position - new Vector2f(guiBox.Size.X / 2, guiBox.Size.Y + 30);

            renderTarget.Draw(guiBox);

            for (int i = 0; i < Constants.COLORS.Length; i++)
            {
                // Bar i starts 5 units inside the box and each later bar is 15 lower; bar 2 starts
                // 5 + 30 = 35 below the top.
                guiBoxColors[i].Position = new Vector2f(guiBox.Position.X + BAR_OFFSET, guiBox.Position.Y + BAR_OFFSET + (BAR_HEIGHT + BAR_OFFSET) * i);
                guiBoxColorsBlack[i].Position = guiBoxColors[i].Position;
                // Black goes first and the fill over it, so the unfilled remainder shows black.
                renderTarget.Draw(guiBoxColorsBlack[i]);
                renderTarget.Draw(guiBoxColors[i]);
            }

            lifeText.DisplayedString = "Penalities: " + ParkingTickets + "/" + Constants.PARKING_TICKETS;
            lifeText.Color = Color.Black;
            var rect = lifeText.GetLocalBounds();

            // The measured text width centers the text over the box, 40 units above its top.
            lifeText.Position = guiBox.Position + new Vector2f(guiBox.Size.X / 2 - rect.Width / 2, -40);
            renderTarget.Draw(lifeText);
            base.Draw(renderTarget);
        }

        private void UpdateGamepad()
        {
            GamePadState state = GamePad.GetState(playerIndex);

            if (state.IsConnected)
            {
                directionGamepad.X = state.ThumbSticks.Left.X;
                // Stick Y is negated because screen Y grows downward while pushing the stick up
                // gives positive values.
                directionGamepad.Y = -state.ThumbSticks.Left.Y;

                targetDirectionGamepad.X = state.ThumbSticks.Right.X;
                targetDirectionGamepad.Y = -state.ThumbSticks.Right.Y;

                // The dead zone applies only to the movement stick; aiming uses the
                // SHOOT_MIN_LENGTH threshold instead.
                if (directionGamepad.LengthSquared() < DEAD_ZONE * DEAD_ZONE)
                {
                    directionGamepad.X = 0;
                    directionGamepad.Y = 0;
                }

                if (targetDirectionGamepad.LengthSquared() > (SHOOT_MIN_LENGTH * SHOOT_MIN_LENGTH))
                {
                    lookDirection = targetDirectionGamepad.GetNormalized();
                    Rotation = lookDirection.AngleSprite();
                }
            }

            // Stored so gamepadConnected reflects this poll.
            previousState = state;
        }

        public void WasHitByProjectile()
        {
            LoseCuttlefish();
            SoundManager.Instance.PlaySound(SoundEvent.HitByProjectile);
        }

        public bool CheckColor(Color color)
        {
            if (CuttlefishOnHead == null)
                return false;

            // Matches only when all three channels are equal; alpha is ignored.
            return (CuttlefishOnHead.CuttlefishColor.R == color.R && CuttlefishOnHead.CuttlefishColor.G == color.G && CuttlefishOnHead.CuttlefishColor.B == color.B);
        }

        public void AddColor(int index, float amount)
        {
            // Progress stays within 0..1; 0.95 + 0.1 gives 1.
            colors[index] = MathHelper.Clamp(colors[index] + amount, 0f, 1f);

            guiBoxColors[index].Size = new Vector2f(colors[index] * BAR_WIDTH, BAR_HEIGHT);

            // Rebuilt from every bar on each call, so it is true only when all colors are full.
            HasFinishedColors = true;

            for (int i = 0; i < Constants.COLORS.Length; i++)
			{
			    if(colors[i] < 1)
                    HasFinishedColors = false;
			}

            if (HasFinishedColors)
            {
                playState.PlayerWon(this, "All colors collected! Whoo!");
            }
        }

        /// <summary>
        /// Read from the board at the current position each time it is accessed.
        /// </summary>
        public int ColorIndex => playState.board.GetColorIndexAtPoint(_position);

        public void WasHitByMonster()
        {
            ParkingTickets++;

            if(ParkingTickets >= Constants.PARKING_TICKETS)
            {
                // Reaching the ticket limit gives the win to OtherPlayer, not to this player.
                playState.PlayerWon(OtherPlayer, "...because " + Name + " collected too many penalities.");
            }

            // Give the player a few seconds to escape without beeing hit over and over again
            InvincibleTime = 2;

            // The hit sound plays on every hit, including the one that ends the game.
            SoundManager.Instance.PlaySound(SoundEvent.HitByMonster);
        }
    }
}
