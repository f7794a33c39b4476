/*
 * An entity whose drawing and collision rectangle come from a Representation, with collision
 * checks tied to the current PlayState. Walls are the board's obstacle pixels, and other entities
 * come from the play state's EntityList. Without a representation it draws nothing and uses an
 * empty rectangle.
 */
using SFML.Graphics;
using SFML.Window;
using Swapswatch.Main.States.Play;
using System.Collections.Generic;

namespace Swapswatch.Main.Entities
{
    public abstract class RepresentationEntity : Entity
    {
        protected PlayState playState;
        protected Representation representation;
        protected FloatRect tempRect;

        public override FloatRect CollisionRect
        {
            get
            {
                if (representation != null)
                    return this.representation.Rect;
                return this.tempRect;
            }
        }

        public RepresentationEntity(PlayState playState, Vector2f position, float rotation, Representation representation)
            : base(playState.Game, position, rotation)
        {
            this.playState = playState;
            this.representation = representation;
            this.tempRect = new FloatRect();
        }

        public override void Draw(RenderTarget renderTarget)
        {
            if (representation != null)
            {
                representation.Draw(this, renderTarget);
            }
        }

        public override bool CheckCollisionWithWall(float x, float y)
        {
            FloatRect myCollisionRect = this.GetCollisionRectAtPosition(x, y);
            return playState.board.IsColliding(myCollisionRect);
        }

        public override bool CheckCollisionWithOtherEntities(float x, float y)
        {
            // Only solid entities collide, and only with other solid ones.
            if (!Solid) return false;
            bool collided = false;
            FloatRect myCollisionRect = this.GetCollisionRectAtPosition(x, y);
            // ForEach cannot stop early, so once collided is set the remaining calls return at
            // once. Calling this inside an EntityList pass only raises the lock count.
            playState.EntityList.ForEach((otherEntity) =>
            {
                if (collided) return;
                if (otherEntity == this) return;
                if (!otherEntity.Solid) return;

                // check whether objects intersect
                if (otherEntity.GetCollisionRectAtPosition().Intersects(myCollisionRect))
                    collided = true;

            });
            return collided;
        }

        /// <summary>
        /// Unlike CheckCollisionWithOtherEntities, this ignores Solid and collects every
        /// overlapping entity other than this one at the candidate position (x, y).
        /// </summary>
        public List<Entity> GetIntersectingEntities(float x, float y)
        {
            List<Entity> result = new List<Entity>();
            FloatRect myCollisionRect = this.GetCollisionRectAtPosition(x, y);
            playState.EntityList.ForEach((otherEntity) =>
            {
                if (otherEntity == this) return;

                // check whether objects intersect
                if (otherEntity.GetCollisionRectAtPosition().Intersects(myCollisionRect))
                    result.Add(otherEntity);

            });
            return result;
        }
    }
}
