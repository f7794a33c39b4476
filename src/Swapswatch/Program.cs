/*
 * Entry point: builds a Game and calls its Run method.
 */
using Swapswatch.Main;

namespace Swapswatch
{
    class Program
    {
        static void Main(string[] args)
        {
            Game game = new Game();
            game.Run();
        }
    }
}
