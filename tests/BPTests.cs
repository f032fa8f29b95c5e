/*
 * Drives the shared BP from outside, through its public KeyPress and RunOneFrame, and checks the
 * top window's minigame after each step. Every test begins from the same start, because the
 * constructor clears whatever the last test left and opens the menus again. Tests that change
 * Guide.IsTrialMode put it back before they end, so the next test still starts at the trial menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace BPXNA.Tests
{
    /// <summary>
    /// The game from its start, with the keys handed to BP as its Update hands them on.
    /// </summary>
    [Collection("Game")]
    public class BPTests
    {
        BP Game;

        /// <summary>
        /// Windows are disposed and cleared at once rather than slid off, because a closed window
        /// stays in Windows, and is still updated, until its animation finishes.
        /// </summary>
        public BPTests(GameFixture fixture)
        {
            Game = fixture.Game;

            foreach(BPWindow window in Game.Windows)
                window.Dispose();

            Game.Windows.Clear();
            Game.OpenMenus();
        }

        BPMiniGame Top
        {
            // TopWindow skips windows marked Garbage, so a window closed by a key stops counting
            // at once, even while it is still sliding away.
            get { return Game.TopWindow().Game; }
        }

        void ShowMenuWith(Type minigame)
        {
            // B goes to the trial menu, which plays, so BP passes the key on rather than closing
            // the window; the tests expect the main menu to be on top afterwards.
            Game.KeyPress(Keys.B);

            // Right steps through the list with wraparound, so this stops within one round for any
            // type in MiniGames.
            while(Top.GetType() != minigame)
                Game.KeyPress(Keys.Right);
        }

        [Fact]
        public void TheGameStartsToTheTrialScreenAndBShowsTheMenuWithItsMusic()
        {
            // The trial menu opens last and is set to PLAYING, which makes it the top window and
            // the one that gets the keys.
            Assert.IsType<BPMenu_TrialMenu>(Top);
            Assert.Equal(BPMiniGameStates.PLAYING, Top.MiniGameState);

            Game.KeyPress(Keys.B);
            Game.RunOneFrame();
            Assert.Contains(Game.MiniGames, entry => entry.ClassType == Top.GetType());
            Assert.Equal(BPMiniGameStates.INTRO, Top.MiniGameState);
            Assert.False(string.IsNullOrEmpty(Top.GameTitle));
            Assert.False(string.IsNullOrEmpty(Top.GameHelp));
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
            Assert.Equal("professor", MediaPlayer.Queue.ActiveSong.Name);
        }

        [Fact]
        public void LeftAndRightReachAllSixMinigamesWhichStayInTheirIntro()
        {
            Game.KeyPress(Keys.B);
            List<Type> shown = new List<Type>();

            // The main menu starts on a random minigame, and six Right presses go once round the
            // six entries: starting at index 2, they show 3, 4, 5, 0, 1 and then 2.
            for(int i = 0; i < 6; i++)
            {
                Game.KeyPress(Keys.Right);
                // Jewel Jam's clock runs out in its intro, which must not end it.
                Game.RunOneFrame();
                Assert.Equal(BPMiniGameStates.INTRO, Top.MiniGameState);
                shown.Add(Top.GetType());
            }

            // Both lists are sorted by name because the starting entry is random.
            Assert.Equal(Game.MiniGames.Select(entry => entry.ClassType).OrderBy(type => type.Name), shown.OrderBy(type => type.Name));

            // Left from the sixth shown entry goes back to the fifth.
            Game.KeyPress(Keys.Left);
            Assert.Equal(shown[4], Top.GetType());
        }

        [Fact]
        public void APlaysTheShownMinigameWhoseResultAKeyLeaves()
        {
            ShowMenuWith(typeof(BPMiniGame_OddOneOut));
            BPMiniGame menu = Top;

            Game.KeyPress(Keys.A);
            BPMiniGame game = Top;
            Assert.IsType<BPMiniGame_OddOneOut>(game);
            Assert.Equal(WindowTypes.MINIGAME, game.WindowType);
            // Start was called once: it raised the level from 0 to 1.
            Assert.Equal(1, Play.Get<int>(game, "Level"));

            MiniGameTests.OddOneOutPick(game, Game.KeyPress, false);

            // Frames run until the minigame ends, with a cap of 600 frames so a stuck game fails
            // the test instead of hanging it.
            for(int frame = 0; game.MiniGameState != BPMiniGameStates.FINISHED; frame++)
            {
                Assert.True(frame < 600, "timed out");
                Game.RunOneFrame();
            }

            Game.RunOneFrame();
            // On a FINISHED minigame any key closes the window, which puts the menu back on top.
            Game.KeyPress(Keys.Space);
            Assert.Same(menu, Top);
        }

        [Fact]
        public void BLeavesAPlayingMinigameForTheMenu()
        {
            Game.KeyPress(Keys.B);
            BPMiniGame menu = Top;

            Game.KeyPress(Keys.A);
            Assert.Equal(BPMiniGameStates.PLAYING, Top.MiniGameState);

            // On a playing MINIGAME window, B closes the window instead of reaching the game.
            Game.KeyPress(Keys.B);
            Assert.Same(menu, Top);
        }

        [Fact]
        public void YPlaysJewelJamWithNoClock()
        {
            ShowMenuWith(typeof(BPMiniGame_JewelJam));

            // For Y, BP calls SetMarathon before Start.
            Game.KeyPress(Keys.Y);
            Game.RunOneFrame();
            Assert.IsType<BPMiniGame_JewelJam>(Top);
            Assert.True(Top.MarathonMode);
            Assert.Equal(BPMiniGameStates.PLAYING, Top.MiniGameState);
        }

        [Fact]
        public void TheTrialScreenStaysOnXAndClosesOnceTheGameIsBought()
        {
            BPMiniGame trial = Top;

            // X goes to the playing trial menu, and the menu stays on top.
            Game.KeyPress(Keys.X);
            Game.RunOneFrame();
            Assert.Same(trial, Top);

            try
            {
                // While trial mode is off, a single frame is enough for the trial menu to give way
                // to the main menu, which is in INTRO.
                Guide.IsTrialMode = false;
                Game.RunOneFrame();
                Assert.NotSame(trial, Top);
                Assert.Equal(BPMiniGameStates.INTRO, Top.MiniGameState);
            }
            finally
            {
                // Restored even if an assertion fails, so the tests after this one still start at
                // the trial menu.
                Guide.IsTrialMode = true;
            }
        }
    }
}
