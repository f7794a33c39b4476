using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Swapswatch.Main.Entities;
using Swapswatch.Main.States.Play;
using Swapswatch.Main.States.Play.Entities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Swapswatch.Main.Tests
{
    /// <summary>
    /// A game started as Program.Main starts it, driven frame by frame; keys come from xdotool, so
    /// the tests need an X display (xvfb-run).
    /// </summary>
    public sealed class Round : IDisposable
    {
        public const float Frame = 0.02f;

        public Game Game { get; } = new Game();

        public PlayState State
        {
            get { return (PlayState)typeof(Game).GetField("_currentGameState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game); }
        }

        public Player Player(int index)
        {
            return State.Players[index];
        }

        public List<T> All<T>()
        {
            var result = new List<T>();
            State.EntityList.ForEach(entity =>
            {
                if (entity is T found)
                    result.Add(found);
            });
            return result;
        }

        /// <summary>
        /// Moves the randomly placed cuttlefish and monsters to fixed spots away from the players.
        /// </summary>
        public void Park()
        {
            var cuttlefish = All<Cuttlefish>();
            for (int i = 0; i < cuttlefish.Count; i++)
                cuttlefish[i].Set(400 + 60 * i, 720);
            var monsters = All<Monster>();
            for (int i = 0; i < monsters.Count; i++)
            {
                monsters[i].Set(300 + 80 * i, 40);
                monsters[i].StartPosition = monsters[i].Position;
            }
        }

        /// <summary>
        /// Lets the player walk into the cuttlefish of that colour.
        /// </summary>
        public void PickUp(Player player, int colorIndex)
        {
            Cuttlefish cuttlefish = All<Cuttlefish>().Find(c => c.CuttlefishColorIndex == colorIndex);
            cuttlefish.Set(player.Position.X + 35, player.Position.Y);
            Frames(Frame);
        }

        public void Frames(float seconds)
        {
            for (float time = 0; time < seconds - Frame / 2; time += Frame)
                State.Update(Frame);
        }

        public void Hold(string key, float seconds)
        {
            Xdotool("keydown " + key);
            try
            {
                Frames(seconds);
            }
            finally
            {
                Xdotool("keyup " + key);
            }
        }

        /// <summary>
        /// Presses a key and dispatches the window's events until the condition holds.
        /// </summary>
        public bool Press(string key, Func<bool> condition)
        {
            Xdotool("key " + key);
            for (int i = 0; i < 150 && !condition(); i++)
            {
                Game.Window.DispatchEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>
        /// Runs the game's own loop until the window closes, pressing Escape after the delay.
        /// </summary>
        public void RunUntilEscape(int delayMilliseconds)
        {
            using (Process escape = Process.Start("sh", "-c \"sleep " + delayMilliseconds / 1000f + "; xdotool key Escape\""))
            {
                Game.Run();
                escape.WaitForExit();
            }
        }

        public static void Xdotool(string arguments)
        {
            using (Process process = Process.Start("xdotool", arguments))
                process.WaitForExit();
            Thread.Sleep(50);
        }

        public void Dispose()
        {
            if (Game.Window.IsOpen())
                Game.Window.Close();
        }
    }
}
