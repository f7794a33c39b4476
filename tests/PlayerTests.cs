/*
 * Tests player movement, collisions, cuttlefish pickup, shooting, colour bars and both ways a
 * round ends, all through Round. Held keys come from xdotool while the state is stepped in 0.02 s
 * updates. Most tests call Park first so the randomly placed cuttlefish and monsters can't touch
 * the player. The bar-filling win test calls AddColor directly and skips Park.
 */
using System.Linq;
using Swapswatch.Main.States.Play.Entities;
using Xunit;

namespace Swapswatch.Main.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void HeldKeyMovesThePlayer()
        {
            using (var round = new Round())
            {
                round.Park();
                var player = round.Player(0);

                round.Hold("d", 0.5f);

                // Holding d for 0.5 s takes the player from x = 60 past 100 without changing the
                // row.
                Assert.True(player.Position.X > 100, "x = " + player.Position.X);
                Assert.Equal(384f, player.Position.Y);
            }
        }

        [Fact]
        public void MovementStopsAtTheBorderAndOtherPlayersAndSlidesAlongWalls()
        {
            using (var round = new Round())
            {
                round.Park();
                var player = round.Player(0);

                round.Hold("a", 1f);
                // Holding a for a full second from x = 60 must leave the player stopped between 30
                // and 45.
                Assert.InRange(player.Position.X, 30f, 45f);
                round.Frames(1f);

                // The wall's left edge is at x = 250; the player is 60 wide.
                player.Set(215, 250);
                // With d and s held against the wall, x may creep at most 6 px while y passes 260,
                // so the vertical part of the move goes on.
                round.Hold("d s", 0.3f);
                Assert.InRange(player.Position.X, 215f, 221f);
                Assert.True(player.Position.Y > 260, "y = " + player.Position.Y);
                round.Frames(1f);

                player.Set(100, 500);
                round.Player(1).Set(200, 500);
                // Player 1 stands 100 px to the right on the same row, so the move must end by x =
                // 140.
                round.Hold("d", 0.5f);
                Assert.InRange(player.Position.X, 100f, 140f);
            }
        }

        [Fact]
        public void WalkingIntoACuttlefishTakesItsColour()
        {
            using (var round = new Round())
            {
                round.Park();
                var player = round.Player(0);
                var red = round.All<Cuttlefish>()[0];

                // PickUp puts the cuttlefish 35 px right of the player and runs one frame for the
                // contact.
                round.PickUp(player, 0);

                Assert.Equal(0, player.CuttlefishOnHead.CuttlefishColorIndex);
                Assert.DoesNotContain(red, round.All<Cuttlefish>());
                Assert.Same(round.Game.LoadTexture("cuddleturret_Red.png"), player.ImageRepresentation.Texture);
                Assert.True(player.CheckColor(Constants.COLORS[0]));
                Assert.False(player.CheckColor(new SFML.Graphics.Color(236, 0, 0)));

                // Taking colour 1 swaps: colour 0 goes back on the board, placed clear of the
                // player's collision rectangle.
                round.PickUp(player, 1);

                Assert.Equal(1, player.CuttlefishOnHead.CuttlefishColorIndex);
                var onBoard = round.All<Cuttlefish>();
                Assert.Equal(new[] { 0, 2, 3 }, onBoard.Select(c => c.CuttlefishColorIndex).OrderBy(i => i));
                Assert.False(player.GetCollisionRectAtPosition().Intersects(onBoard.Single(c => c.CuttlefishColorIndex == 0).GetCollisionRectAtPosition()));
            }
        }

        [Fact]
        public void ABulletKnocksTheOtherPlayersCuttlefishOff()
        {
            using (var round = new Round())
            {
                round.Park();
                var shooter = round.Player(0);
                var target = round.Player(1);
                round.PickUp(target, 1);
                round.PickUp(shooter, 0);
                // The target moves onto the shooter's row, 340 px to the right of x = 60.
                target.Set(400, 384);

                // Holding d for 0.06 s is three frames, and these must produce exactly one
                // projectile.
                round.Hold("d", 0.06f);
                Assert.Single(round.All<Projectile>());
                // The hit knocks off only the target's cuttlefish. It returns to the board, the
                // target's texture falls back to the plain turret, and the shooter keeps colour 0.
                round.Frames(0.6f);

                Assert.Null(target.CuttlefishOnHead);
                Assert.Same(round.Game.LoadTexture("cuddleturret.png"), target.ImageRepresentation.Texture);
                Assert.Contains(round.All<Cuttlefish>(), c => c.CuttlefishColorIndex == 1);
                Assert.Equal(0, shooter.CuttlefishOnHead.CuttlefishColorIndex);
            }
        }

        [Fact]
        public void OnlyACarrierShootsAndBulletsStopAtWallsAndTheBorder()
        {
            using (var round = new Round())
            {
                round.Park();
                var shooter = round.Player(0);
                round.Player(1).Set(964, 700);

                // Without a carried cuttlefish, no projectile appears even with d held.
                round.Hold("d", 0.1f);
                Assert.Empty(round.All<Projectile>());

                round.PickUp(shooter, 0);
                round.Frames(Round.Frame);
                var toBorder = Assert.Single(round.All<Projectile>());
                // The bullet is still alive after 0.96 s and past x = 500. It must be gone within
                // another 1.2 s, once it has reached the border.
                round.Frames(0.96f);
                Assert.True(toBorder.Position.X > 500);
                Assert.Single(round.All<Projectile>());
                round.Frames(1.2f);
                Assert.DoesNotContain(toBorder, round.All<Projectile>());

                // The wall spans x = 250 to 289 at this height.
                shooter.Set(100, 230);
                Projectile toWall = null;
                // Polls frame by frame, at most 60 times, for a projectile on the shooter's new
                // row, y = 230. That projectile must then vanish at the wall within 0.4 s.
                for (int i = 0; i < 60 && toWall == null; i++)
                {
                    round.Frames(Round.Frame);
                    toWall = round.All<Projectile>().Find(p => p.Position.Y == 230);
                }
                Assert.NotNull(toWall);
                round.Frames(0.4f);
                Assert.DoesNotContain(toWall, round.All<Projectile>());
            }
        }

        [Fact]
        public void StandingOnTheCarriedColourFillsItsBar()
        {
            using (var round = new Round())
            {
                round.Park();
                var player = round.Player(0);
                round.PickUp(player, 0);

                round.Frames(1f);

                // One second on the carried colour fills bar 0 to a width of 27 to 28. Every other
                // bar stays at zero.
                Assert.InRange(player.guiBoxColors[0].Size.X, 27f, 28f);
                Assert.All(player.guiBoxColors.Skip(1), bar => Assert.Equal(0f, bar.Size.X));
            }
        }

        [Fact]
        public void AllBarsFullWinsOnlyOnceTheLastIsFull()
        {
            using (var round = new Round())
            {
                var player = round.Player(0);
                // Bars 0 to 2 each get at least 1, bar 1 even 2, and bar 3 only 0.5, so nothing is
                // won until its second half arrives.
                player.AddColor(0, 1);
                player.AddColor(1, 2);
                player.AddColor(2, 1);
                player.AddColor(3, 0.5f);
                Assert.False(round.State.GameOver);

                player.AddColor(3, 0.5f);

                Assert.Same(player, round.State.wonPlayer);
            }
        }

        [Fact]
        public void FivePenaltiesHandTheWinToTheOtherPlayer()
        {
            using (var round = new Round())
            {
                round.Park();
                // Four penalties leave the round running. The fifth hands the win to Player(1),
                // shown as "Player 2 won!".
                for (int i = 0; i < 4; i++)
                    round.Player(0).WasHitByMonster();
                Assert.False(round.State.GameOver);

                round.Player(0).WasHitByMonster();
                var monster = round.All<Monster>()[0];
                // A monster moved here and given 0.5 s of frames must still be at x = 500, because
                // nothing moves once the round is won.
                monster.Set(500, 300);
                round.Frames(0.5f);

                Assert.Same(round.Player(1), round.State.wonPlayer);
                Assert.Contains(round.All<Swapswatch.Main.Entities.DrawableEntity>(), e => e.Drawable is SFML.Graphics.Text text && text.DisplayedString == "Player 2 won!");
                Assert.Equal(500f, monster.Position.X);
            }
        }
    }
}
