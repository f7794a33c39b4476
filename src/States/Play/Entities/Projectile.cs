/*
 * A bullet that flies in a straight line at constant speed and ignores the entity that fired it.
 * Each frame it tests its next position: every player it overlaps loses their cuttlefish, and
 * hitting a player, the border or a wall removes the projectile instead of moving it.
 */
using SFML.Graphics;
using SFML.Window;
using Swapswatch.Main.Entities;
using Swapswatch.Main.Helper;
using Swapswatch.Main.States.Play.Entities.Representations;

namespace Swapswatch.Main.States.Play.Entities
{
    public class Projectile : RepresentationEntity
    {
        protected Vector2f direction;
        protected float speed;
        protected Entity owner;

        public Projectile(PlayState playState, Vector2f position, Vector2f direction, float speed, Entity owner)
            : base(playState, position, 0, ImageRepresentation.FromRadius(playState.Game.LoadTexture("bullet.png"), Constants.PROJECTILE_RADIUS))
        {
            // The direction is normalized, so speed alone decides the distance per second whatever
            // the length of the aim vector.
            this.direction = direction.GetNormalized();
            this.speed = speed;
            this.owner = owner;

            Solid = false;

            Layer = PlayState.Layers.Everything;
        }

        public override void Update(float elapsedTime)
        {
            float moveForce = speed * elapsedTime;

            float deltaX = direction.X * moveForce;
            float deltaY = direction.Y * moveForce;

            float newX = Position.X + deltaX;
            float newY = Position.Y + deltaY;

            bool disappear = false;

            var collisionEntities = GetIntersectingEntities(newX, newY);
            // Removing the owner means a shot spawned near its shooter does not hit them.
            collisionEntities.Remove(owner);
            if (collisionEntities.Count > 0)
            {
                foreach (var entity in collisionEntities)
                {
                    var player = entity as Player;
                    if (player != null)
                    {
                        player.WasHitByProjectile();
                        disappear = true;
                    }
                }
            }

            // Because of the short-circuit ||, the wall check runs only when the border check is
            // false.
            if (CheckCollisionWithBorder(newX, newY) || CheckCollisionWithWall(newX, newY))
            {
                disappear = true;
            }

            // A projectile that disappears is not moved this frame.
            if (disappear)
            {
                playState.RemoveEntity(this);
            }
            else
            {
                Move(newX - Position.X, newY - Position.Y);
            }
        }
    }
}
