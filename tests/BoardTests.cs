/*
 * Checks the board of a new Round: the colour index under a fixed point changes after the round's
 * state is updated by 10, a point far off the board gives -1, and of two boxes 11 units apart only
 * one touches a wall in the map.
 */
using SFML.Graphics;
using SFML.Window;
using Xunit;

namespace Swapswatch.Main.Tests
{
    public class BoardTests
    {
        [Fact]
        public void TheColourUnderAPointFollowsTheTurningBoard()
        {
            using (var round = new Round())
            {
                var board = round.State.board;
                var point = new Vector2f(462, 234);
                Assert.Equal(1, board.GetColorIndexAtPoint(point));

                round.State.Update(10f);

                // Turned by 0.5 rad and drifted by (-150, -150), the point lies on the yellow field.
                Assert.Equal(3, board.GetColorIndexAtPoint(point));
                Assert.Equal(-1, board.GetColorIndexAtPoint(new Vector2f(-3000, 384)));
            }
        }

        [Fact]
        public void OpaquePixelsOfTheMapAreWalls()
        {
            using (var round = new Round())
            {
                Assert.True(round.State.board.IsColliding(new FloatRect(240, 200, 20, 20)));
                Assert.False(round.State.board.IsColliding(new FloatRect(229, 200, 20, 20)));
            }
        }
    }
}
