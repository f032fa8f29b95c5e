/*
 * Gives each minigame its shared plumbing: Init stores the sprite batch and the player, loads the
 * right and wrong overlays, then hands over to the subclass's InitGame. After that, BP's key
 * routing reaches the subclass only through SendKeyPress and SendKeyRelease. These record the held
 * keys for KeyPressed and GetMovementX, then raise the events the subclass subscribes to. Render
 * draws the subclass's frame and lays the intro or result panel over it, chosen by MiniGameState.
 * RandomRange and ShuffleList draw on the player's one Random, so every minigame shares a single
 * random source.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BPXNA
{
    /// <summary>
    /// Base of every minigame: BPWindow inits and renders it, BP hands on its keys, and it ends
    /// once, through Success or Failure.
    /// </summary>
    public abstract class BPMiniGame : IDisposable
    {
        /// <summary>
        /// Both handler types take the key exactly as BP passed it to SendKeyPress or
        /// SendKeyRelease.
        /// </summary>
        public delegate void KeyPressHandler(Keys key);
        public delegate void KeyReleaseHandler(Keys key);

        /// <summary>
        /// These stay null until a subclass subscribes; Dispose sets them back to null.
        /// </summary>
        public event KeyPressHandler OnKeyPress;
        public event KeyReleaseHandler OnKeyRelease;

        public string GameTitle;
        public string GameHelp;
        public BPMiniGameTypes MiniGameType;
        public bool MarathonMode;
        /// <summary>
        /// Render and BP.KeyPress both branch on this: in INTRO the title and help panel shows and
        /// BP gives the keys to the menu; in FINISHED the result panel shows and any key closes the
        /// window.
        /// </summary>
        public BPMiniGameStates MiniGameState = BPMiniGameStates.INTRO;
        /// <summary>
        /// BP reads this: B leaves a playing window only when it is MINIGAME, and MenuGoBack closes
        /// only a MENU.
        /// </summary>
        public WindowTypes WindowType;
        public BPPlayer Player;
        /// <summary>
        /// Every draw in this class goes through the batch given to Init; the panels below use
        /// coordinates inside a 640-pixel square.
        /// </summary>
        public SpriteBatch sfcGameWindow;
        /// <summary>
        /// Set when the minigame finishes: GetWeight() after Success, 0 after Failure.
        /// </summary>
        public int Weight;
        /// <summary>
        /// Picks the result panel's text; Failure never sets it, so it stays false.
        /// </summary>
        bool Succeeded;
        /// <summary>
        /// A set, so a second press of a key already held adds nothing, and one release clears it.
        /// </summary>
        HashSet<Keys> HeldKeys = new HashSet<Keys>();
        Texture2D sfcCorrect;
        Texture2D sfcWrong;

        /// <summary>
        /// The sprite batch and player are stored before InitGame runs, so the subclass can already
        /// draw or use RandomRange there.
        /// </summary>
        public void Init(BP game, SpriteBatch sprites, BPPlayer owner)
        {
            sfcGameWindow = sprites;
            Player = owner;
            sfcCorrect = game.Content.Load<Texture2D>("overlay_right");
            sfcWrong = game.Content.Load<Texture2D>("overlay_wrong");
            InitGame();
        }

        protected abstract void InitGame();
        public abstract void Start();
        public abstract int GetWeight();
        public abstract void MiniGameRender(GameTime gameTime);
        public abstract void Tick(float elapsed);

        /// <summary>
        /// BP calls this before Start when the player picks Y; a minigame that does not override it
        /// plays as normal.
        /// </summary>
        public virtual void SetMarathon()
        {
        }

        /// <summary>
        /// The entries by which BP hands on the keys; they also keep track of the keys held.
        /// </summary>
        public void SendKeyPress(Keys key)
        {
            // The key is recorded before the event fires, so a handler that calls KeyPressed
            // already sees it held.
            HeldKeys.Add(key);

            if(OnKeyPress != null)
                OnKeyPress(key);
        }

        public void SendKeyRelease(Keys key)
        {
            // Removed before the event, so a release handler sees the key as up.
            HeldKeys.Remove(key);

            if(OnKeyRelease != null)
                OnKeyRelease(key);
        }

        public void Render(GameTime gameTime)
        {
            // The subclass draws first so that the panels below cover it.
            MiniGameRender(gameTime);

            if(MiniGameState == BPMiniGameStates.INTRO)
            {
                // The panel runs from 20 to 620, and the help text starts at x 40 and is wrapped
                // to 560 pixels, which leaves a 20-pixel margin on the right: 40 + 560 = 600.
                sfcGameWindow.Draw(BP.sfcWhite, new Rectangle(20, 20, 600, 600), new Color(0, 0, 0, 200));
                sfcGameWindow.DrawString(BP.fntLarge, GameTitle, new Vector2(40f, 40f), Color.White);
                sfcGameWindow.DrawString(BP.fntNormal, WordWrap(GameHelp, BP.fntNormal, 560), new Vector2(40f, 100f), Color.White);
            }
            else if(MiniGameState == BPMiniGameStates.FINISHED)
            {
                // A 400 by 200 panel at (120, 220) is centred on (320, 320), the middle of the 640
                // area used by the intro panel.
                sfcGameWindow.Draw(BP.sfcWhite, new Rectangle(120, 220, 400, 200), new Color(0, 0, 0, 200));
                sfcGameWindow.DrawString(BP.fntLarge, Succeeded ? "Success!" : "Failure", new Vector2(150f, 250f), Color.White);
                sfcGameWindow.DrawString(BP.fntLarge, "Score: " + Weight, new Vector2(150f, 310f), Color.White);
            }
        }

        /// <summary>
        /// Only a playing minigame ends, and only once, so later calls change nothing.
        /// </summary>
        public void Success()
        {
            // Without this guard, Failure after Success would wipe the score, and a finished
            // minigame could end again.
            if(MiniGameState != BPMiniGameStates.PLAYING)
                return;

            // GetWeight is read only here, so the score is fixed at the moment of success.
            Weight = GetWeight();
            Succeeded = true;
            MiniGameState = BPMiniGameStates.FINISHED;
        }

        public void Failure()
        {
            if(MiniGameState != BPMiniGameStates.PLAYING)
                return;

            // Succeeded is left false, so the panel shows "Failure".
            Weight = 0;
            MiniGameState = BPMiniGameStates.FINISHED;
        }

        /// <summary>
        /// Both overlays are drawn at their own size from the top-left corner of the batch's
        /// target.
        /// </summary>
        public void RenderCorrect()
        {
            sfcGameWindow.Draw(sfcCorrect, Vector2.Zero, Color.White);
        }

        public void RenderWrong()
        {
            sfcGameWindow.Draw(sfcWrong, Vector2.Zero, Color.White);
        }

        /// <summary>
        /// For example, 530 becomes 500, -20 becomes 0, and 250 stays 250.
        /// </summary>
        public static int MinMax(int weight)
        {
            return Math.Clamp(weight, 0, 500);
        }

        /// <summary>
        /// Breaks the text at spaces into lines no wider than width; a single word wider than
        /// that keeps a line of its own.
        /// </summary>
        public static string WordWrap(string text, SpriteFont font, int width)
        {
            // A word joins the current line while the longer line still fits; otherwise the line
            // is flushed with '\n' and the word starts the next one. For "aa bb cc", where only
            // "aa bb" fits, this gives "aa bb\ncc".
            StringBuilder wrapped = new StringBuilder();
            string line = "";

            foreach(string word in text.Split(' '))
            {
                string longer = line.Length == 0 ? word : line + " " + word;

                // The line.Length check means the first word of a line is never measured against
                // the width, so an overlong word keeps its line and never produces an empty line.
                if(line.Length > 0 && font.MeasureString(longer).X > width)
                {
                    wrapped.Append(line).Append('\n');
                    line = word;
                }
                else
                    line = longer;
            }

            // The last line gets no trailing newline; an empty text gives "".
            return wrapped.Append(line).ToString();
        }

        /// <summary>
        /// Both ends are inclusive.
        /// </summary>
        public int RandomRange(int min, int max)
        {
            // Random.Next excludes its upper bound, hence max + 1: RandomRange(1, 6) gives 1 to 6.
            return Player.Rand.Next(min, max + 1);
        }

        public void ShuffleList<T>(IList<T> list)
        {
            // A Fisher–Yates shuffle: each position from the end down to 1 swaps with a random
            // position at or before it, shuffling in place.
            for(int i = list.Count - 1; i > 0; i--)
            {
                int j = Player.Rand.Next(0, i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
        }

        /// <summary>
        /// An array is an IList&lt;T&gt;, so this forwards to the overload above and the array is
        /// shuffled in place.
        /// </summary>
        public void ShuffleList<T>(ref T[] list)
        {
            ShuffleList(list);
        }

        public int DivRem(int dividend, int divisor, out int remainder)
        {
            // The quotient truncates toward zero: 17 and 5 give 3 with remainder 2, and -7 and 2
            // give -3 with remainder -1.
            return Math.DivRem(dividend, divisor, out remainder);
        }

        public bool PointOverRect(int x, int y, int rectx, int recty, int width, int height)
        {
            // The rectangle is half-open: with (0, 0, 10, 10), x = 9 is inside and x = 10 is
            // outside.
            return x >= rectx && x < rectx + width && y >= recty && y < recty + height;
        }

        public bool KeyPressed(Keys key)
        {
            return HeldKeys.Contains(key);
        }

        public int GetMovementX()
        {
            // Left and Right held together cancel out to 0.
            int movement = 0;

            if(KeyPressed(Keys.Left))
                movement--;

            if(KeyPressed(Keys.Right))
                movement++;

            return movement;
        }

        /// <summary>
        /// The textures come from the shared ContentManager and stay loaded; a disposed minigame
        /// only stops taking keys.
        /// </summary>
        public void Dispose()
        {
            // SendKeyPress still records held keys after this, but it reaches no handler.
            OnKeyPress = null;
            OnKeyRelease = null;
        }
    }
}
