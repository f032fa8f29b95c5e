using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BPXNA.Tests
{
    /// <summary>
    /// Plays a minigame as BP does: in a MINIGAME window, started once, its keys handed on
    /// through the key entries, and a frame at a time through the window's Update.
    /// </summary>
    public static class Play
    {
        public static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60.0));

        public static BPWindow Start(Type game)
        {
            BPWindow window = new BPWindow(WindowTypes.MINIGAME, game, new BPPlayer(), Vector3.Zero);
            window.Game.Start();
            return window;
        }

        public static void Press(BPWindow window, params Keys[] keys)
        {
            foreach(Keys key in keys)
            {
                window.Game.SendKeyPress(key);
                window.Game.SendKeyRelease(key);
            }
        }

        /// <summary>
        /// Reads a field that the minigame keeps private.
        /// </summary>
        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Sets a field that the minigame keeps private, to lay out a board.
        /// </summary>
        public static void Set(object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
        }

        public static IList List(object owner, string name)
        {
            return Get<IList>(owner, name);
        }

        public static void Until(BPWindow window, Func<bool> done, int seconds = 10)
        {
            Stopwatch watch = Stopwatch.StartNew();

            while(!done())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out");
                window.Update(Frame);
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Moves a grid cursor from one cell to another, the cells counted row by row.
        /// </summary>
        public static void MoveCursor(Action<Keys> press, int from, int to, int width)
        {
            for(int row = from / width; row < to / width; row++)
                press(Keys.Down);

            for(int row = from / width; row > to / width; row--)
                press(Keys.Up);

            for(int column = from % width; column < to % width; column++)
                press(Keys.Right);

            for(int column = from % width; column > to % width; column--)
                press(Keys.Left);
        }

        public static void MoveCursor(BPWindow window, int from, int to, int width)
        {
            MoveCursor(key => Press(window, key), from, to, width);
        }
    }
}
