/*
 * Checks when monsters chase the first player and what a catch costs, after Round.Park has moved
 * everything to fixed spots. PlaceMonster moves a monster and also resets its StartPosition, so
 * the new spot counts as its start. A monster moved with Set alone stays away from its start.
 */
using SFML.Window;
using Swapswatch.Main.States.Play.Entities;
using Xunit;

namespace Swapswatch.Main.Tests
{
    public class MonsterTests
    {
        private static Monster PlaceMonster(Round round, int index, float x, float y)
        {
            var monster = round.All<Monster>()[index];
            monster.Set(x, y);
            monster.StartPosition = monster.Position;
            return monster;
        }

        [Fact]
        public void ANearbyMonsterChasesAndHandsOutOnePenalty()
        {
            using (var round = new Round())
            {
                round.Park();
                var player = round.Player(0);
                player.MovingTime = 5;
                // The player stands at x = 60, so this monster starts 140 px away. After 0.5 s it
                // must have closed at least 40 of them.
                var monster = PlaceMonster(round, 0, 200, 384);

                round.Frames(0.5f);
                Assert.True(monster.Position.X < 160, "x = " + monster.Position.X);

                // Two more seconds of contact still yield a single ticket, with invincibility
                // running afterwards.
                round.Frames(2f);
                Assert.Equal(1, player.ParkingTickets);
                Assert.True(player.InvincibleTime > 0);
            }
        }

        [Fact]
        public void MonstersChaseOnlyWithinTheirRadiusAndOffTheCarriedColour()
        {
            using (var round = new Round())
            {
                round.Park();
                var player = round.Player(0);
                // Ten pixels beyond the attack radius, measured from the player's x = 60.
                var distant = PlaceMonster(round, 0, 60 + Constants.MONSTER_ATTACK_RADIUS + 10, 384);
                var near = PlaceMonster(round, 1, 200, 384);
                var displaced = round.All<Monster>()[2];
                // Park left this monster at y = 40, so a Y below 200 shows it heading back to its
                // start.
                displaced.Set(displaced.StartPosition.X, 200);

                round.Frames(0.5f);
                Assert.Equal(200f, near.Position.X);
                Assert.True(displaced.Position.Y < 200);

                // Carrying colour 0 keeps the near monster still. Only colour 1 sets it chasing,
                // while the distant one never leaves its start.
                player.MovingTime = 5;
                round.PickUp(player, 0);
                round.Frames(0.5f);
                Assert.Equal(200f, near.Position.X);

                round.PickUp(player, 1);
                round.Frames(0.5f);
                Assert.True(near.Position.X < 200);
                Assert.Equal(distant.StartPosition, distant.Position);
            }
        }
    }
}
