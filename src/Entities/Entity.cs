/*
 * Base class for everything placed in an EntityList, keeping position, rotation, layer and the
 * flags the list and collision code read. Subclasses supply CollisionRect, given relative to
 * Position, plus Update and Draw. They may also override the wall and entity collision hooks,
 * which both return false here. CheckCollision tests a candidate position before a move by
 * combining the border test with those hooks.
 */
using Swapswatch.Main.States.Play;
using SFML.Graphics;
using SFML.Window;
using System;

namespace Swapswatch.Main.Entities
{
    /// <summary>
    /// An entity is a generic object that lives in the game world.
    /// </summary>
    public abstract class Entity
    {
        public Game Game
        {
            get;
            private set;
        }

        // Position
        public Vector2f Position
        {
            get { return _position; }
            protected set { _position = value; }
        }

        // Rotation
        public float Rotation
        {
            get;
            protected set;
        }

        // Layer / z-buffer
        public int Layer
        {
            get { return _layer; }
            // Layer is the key of the list an entity is stored in, so it may only change while
            // IsAdded is false; Added and Removed set that flag.
            protected set
            {
                if (IsAdded)
                    throw new InvalidOperationException("You cannot change the layer while the object is in an EntityList.");
                _layer = value;
            }
        }
        public bool Solid
        {
            get;
            set;
        }

        public bool IsAdded
        {
            get;
            private set;
        }

        public bool MarkedForRemoval
        {
            get;
            private set;
        }

        public abstract FloatRect CollisionRect
        {
            get;
        }

        public Vector2f _position;
        public int _layer;

        protected Entity(Game game, Vector2f position, float rotation)
        {
            this.Game = game;

            // init variables
            IsAdded = false;
            Position = position;
            Rotation = rotation;
            Solid = false;
            _layer = 0;
        }

        public virtual void Added()
        {
            IsAdded = true;
        }

        public virtual void Removed()
        {
            IsAdded = false;
        }

        /// <summary>
        /// Goes through Set, so a subclass that overrides Set to reject positions also changes
        /// Move; the base Set always accepts.
        /// </summary>
        public virtual bool Move(float dx, float dy)
        {
            return Set(Position.X + dx, Position.Y + dy);
        }

        public virtual bool Set(float x, float y)
        {
            // Writes the backing field because Vector2f is a struct: assigning Position.X would
            // change only the copy the getter returns.
            _position.X = x;
            _position.Y = y;
            return true;
        }

        public void MarkForRemoval()
        {
            MarkedForRemoval = true;
        }


        public abstract void Update(float elapsedTime);
        public abstract void Draw(RenderTarget renderTarget);

        public bool CheckCollision(float x, float y)
        {
            // Short-circuits in this order, so the cheap border test runs first and the entity
            // scan runs only when border and wall are clear.
            return CheckCollisionWithBorder(x, y) || CheckCollisionWithWall(x, y) || CheckCollisionWithOtherEntities(x, y);
        }

        public bool CheckCollisionWithBorder(float x, float y)
        {
            FloatRect myCollisionRect = this.CollisionRect;
            // Tests the rect shifted to (x, y) against the 1024 by 768 area. With a CollisionRect
            // at (-10, -10) sized 20, x = 5 puts its left edge at -5, which counts as a collision.
            return x + myCollisionRect.Left < 0 || x + myCollisionRect.Left + myCollisionRect.Width > Constants.TARGET_WIDTH ||
                   y + myCollisionRect.Top < 0 || y + myCollisionRect.Top + myCollisionRect.Height > Constants.TARGET_HEIGHT;
        }

        public virtual bool CheckCollisionWithOtherEntities(float x, float y)
        {
            return false;
        }

        public virtual bool CheckCollisionWithWall(float x, float y)
        {
            return false;
        }

        public FloatRect GetCollisionRectAtPosition()
        {
            return GetCollisionRectAtPosition(this.Position.X, this.Position.Y);
        }

        public FloatRect GetCollisionRectAtPosition(float x, float y)
        {
            FloatRect myCollisionRect = this.CollisionRect;
            return new FloatRect(myCollisionRect.Left + x, myCollisionRect.Top + y, myCollisionRect.Width, myCollisionRect.Height);
        }
    }

}
