/*
 * Checks a fresh Round against its starting layout, then drives real input. Space after a win must
 * replace the finished PlayState, Escape must close the window from inside Game.Run, and M must
 * flip the music flag on each press. Each test wraps its Round in using, so Dispose closes the
 * window even when an assertion fails.
 */
using System.Linq;
using Swapswatch.Main.Entities;
using Swapswatch.Main.States.Play.Entities;
using Xunit;

namespace Swapswatch.Main.Tests
{
    public class GameTests
    {
        [Fact]
        public void StartSetsUpTheRound()
        {
            using (var round = new Round())
            {
                Assert.True(round.Game.Window.IsOpen());
                Assert.True(round.Game.Upscaled);
                Assert.True(round.Game.Music);
                Assert.Single(round.All<Board>());
                Assert.Equal(2, round.All<DrawableEntity>().Count);
                // The two players start mirrored about x = 512 on the same row: 60 + 964 = 1024.
                Assert.Equal(new[] { 60f, 964f }, round.State.Players.Select(p => p.Position.X));
                Assert.All(round.State.Players, p => Assert.Equal(384f, p.Position.Y));
                Assert.Equal(new[] { 0, 1, 2, 3 }, round.All<Cuttlefish>().Select(c => c.CuttlefishColorIndex).OrderBy(i => i));
                var monsters = round.All<Monster>();
                Assert.Equal(6, monsters.Count);
                // Monsters come in consecutive pairs mirrored the same way: a monster at x = 300
                // needs its partner at 724, compared to three decimal places.
                for (int i = 0; i < monsters.Count; i += 2)
                    Assert.Equal(1024 - monsters[i].Position.X, monsters[i + 1].Position.X, 3);

                round.State.Draw();
                foreach (var player in round.State.Players)
                {
                    Assert.Equal("Penalities: 0/5", player.lifeText.DisplayedString);
                    Assert.All(player.guiBoxColors, bar => Assert.Equal(0f, bar.Size.X));
                }
            }
        }

        [Fact]
        public void SpaceAfterAWinStartsANewRound()
        {
            using (var round = new Round())
            {
                var finished = round.State;
                finished.PlayerWon(round.Player(0), "test");
                // Space is only sent here. RunUntilEscape then runs Game.Run, which must handle it
                // before the delayed Escape closes the window.
                Round.Xdotool("key space");
                round.RunUntilEscape(1000);

                Assert.NotSame(finished, round.State);
                Assert.False(round.State.GameOver);
            }
        }

        [Fact]
        public void EscapeEndsTheGame()
        {
            using (var round = new Round())
            {
                round.RunUntilEscape(500);

                Assert.False(round.Game.Window.IsOpen());
            }
        }

        [Fact]
        public void MTogglesTheMusic()
        {
            using (var round = new Round())
            {
                // Press returns false if the flag hasn't flipped after 150 polls of 20 ms, about
                // three seconds.
                Assert.True(round.Press("m", () => !round.Game.Music));
                Assert.True(round.Press("m", () => round.Game.Music));
            }
        }
    }
}
