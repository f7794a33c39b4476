/*
 * An enemy that moves toward the nearest player inside its attack radius whose ChaseMe is set, and
 * otherwise heads back to StartPosition. Each frame it steps at most speed times elapsed time,
 * clamped so it cannot overshoot the target, and notifies only the player it is chasing when it
 * overlaps them. It stops acting once the game is over.
 */
using System;
using SFML.Graphics;
using SFML.Window;
using Swapswatch.Main.Entities;
using Swapswatch.Main.Helper;
using Swapswatch.Main.States.Play.Entities.Representations;

namespace Swapswatch.Main.States.Play.Entities
{
    public class Monster : RepresentationEntity
    {
        protected float speed;

        /// <summary>
        /// The constructor does not set this, so it stays (0,0) unless assigned elsewhere.
        /// </summary>
        public Vector2f StartPosition;

        public Monster(PlayState playState, Vector2f position)
            : base(playState, position, 0, ImageRepresentation.FromRadius(playState.Game.LoadTexture("monster_cloud.png"), Constants.MONSTER_RADIUS))
        {
            speed = Constants.MONSTER_SPEED;

            Solid = false;

            Layer = PlayState.Layers.Everything;
        }

        public override void Update(float elapsedTime)
        {
            if(playState.GameOver)
            {
                return;
            }

            Player closestPlayer = null;
            Vector2f closestTarget = StartPosition;
            var closestDistance = Single.MaxValue;
            foreach (var player in playState.Players)
            {
                if (!player.ChaseMe)
                    continue;

                // Squared distances are compared with the squared radius, so no square root is
                // needed; with a radius of 200, players farther than 40000 squared units are
                // skipped.
                var distance = Position.DistanceSquared(player.Position);
                if (distance > Constants.MONSTER_ATTACK_RADIUS * Constants.MONSTER_ATTACK_RADIUS)
                    continue;
                if (distance < closestDistance)
                {
                    closestTarget = player.Position;
                    closestPlayer = player;
                    closestDistance = distance;
                }
            }

            float moveForce = speed * elapsedTime;

            var moveTargetDirection = closestTarget - Position;
            Vector2f moveDirection = moveTargetDirection.GetNormalized();

            // Clamping the step to the remaining distance stops the monster exactly on the target
            // instead of passing it.
            if (moveForce > moveTargetDirection.Length())
            {
                moveForce = moveTargetDirection.Length();
            }

            float deltaX = moveDirection.X * moveForce;
            float deltaY = moveDirection.Y * moveForce;

            float newX = Position.X + deltaX;
            float newY = Position.Y + deltaY;

            var collisionEntities = GetIntersectingEntities(newX, newY);
            if (collisionEntities.Count > 0)
            {
                foreach (var entity in collisionEntities)
                {
                    var player = entity as Player;
                    // Only the chased player is hit, so touching a player whose ChaseMe is false
                    // does nothing to them.
                    if (player != null && closestPlayer == player)
                    {
                        player.WasHitByMonster();
                    }
                }
            }

            if(!CheckCollisionWithBorder(newX, newY))
            {
                CheckCollisionWithWall(newX, newY);
            }

            Move(newX - Position.X, newY - Position.Y);
        }
    }
}
