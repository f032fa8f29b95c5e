/*
 * Runs a jewel-swapping puzzle on a board of 9 columns by 8 rows, holding 72 jewels of eight
 * types, nine of each, in shuffled order. Gems is kept in column-major cell order (index = column
 * * 8 + row), and every neighbour check, swap and group removal relies on that index, so SwapGems
 * reorders the list whenever two jewels trade cells. Key presses move a cursor, select jewels and
 * request swaps, which CanSwitch allows only when a jewel lands next to one of its own type, and
 * Tick then slides the jewels to their new cells. Pressing X ends play, after which Tick removes
 * one same-type group every 250 ms, scoring 2 to the power of its size, and calls Success when the
 * list is exhausted.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BPXNA
{
    public class BPMiniGame_JewelFlip : BPMiniGame
    {
        class BPMiniGame_JewelFlip_Jewel
        {
            /// <summary>
            /// Index into GemTypes, 0 to 7.
            /// </summary>
            public int GemType;
            /// <summary>
            /// X and Y are the current draw position in pixels. DestX and DestY are the grid cell
            /// the jewel belongs to, and they are what selection, adjacency and swapping read.
            /// </summary>
            public int X;
            public int Y;
            public int DestX;
            public int DestY;
            /// <summary>
            /// Signed pixel step per tick; zero when the jewel is at rest or turns from Y to X.
            /// </summary>
            public int Speed;

            /// <summary>
            /// Set only during end-of-game scoring. Removed jewels stay in Gems so that indices
            /// keep matching cells, but they are no longer drawn.
            /// </summary>
            public bool Removed;
        }

        /// <summary>
        /// The first jewel chosen for a swap, or null. It is cleared after every swap attempt,
        /// whether the swap happens or is refused.
        /// </summary>
        BPMiniGame_JewelFlip_Jewel SelectedGem = null;

        List<Texture2D> GemTypes = new List<Texture2D>();

        Texture2D sfcBackground = BP.Game.Content.Load<Texture2D>("jewelflip");
        Texture2D sfcReady = BP.Game.Content.Load<Texture2D>("ready");

        List<BPMiniGame_JewelFlip_Jewel> Gems = new List<BPMiniGame_JewelFlip_Jewel>();

        /// <summary>
        /// Cursor position in pixels at the top-left of a cell. It moves in 70-pixel steps between
        /// 9 and 569 horizontally and between 9 and 499 vertically, so it always equals some cell's
        /// DestX and DestY.
        /// </summary>
        Point SelectedPos = new Point(9, 9);

        /// <summary>
        /// GameOverCounter is the index of the next Gems entry the end-of-game scoring looks at.
        /// GameOverTimer holds the Environment.TickCount of the last scoring step.
        /// </summary>
        int GameOverCounter = 0;
        int GameOverTimer = 0;
        bool GameOver = false;

        int TotalScore = 0;

        DateTime TimeStarted;
        TimeSpan TimePassed;

        public BPMiniGame_JewelFlip()
        {
            MiniGameType = BPMiniGameTypes.AMBIENT;
            GameTitle = "Jewel Flip";
            GameHelp = "Select adjacent jewels to switch them, but you can only switch them if at least one ends next to a jewel of the same type. Once you're done, press X to see how well you did - bigger jewel groups get more points!";

            OnKeyPress += new BPMiniGame.KeyPressHandler(KeyPress);
        }

        protected override void InitGame()
        {
            GemTypes.Add(BP.Game.Content.Load<Texture2D>("gem1"));
            GemTypes.Add(BP.Game.Content.Load<Texture2D>("gem2"));
            GemTypes.Add(BP.Game.Content.Load<Texture2D>("gem3"));
            GemTypes.Add(BP.Game.Content.Load<Texture2D>("gem4"));
            GemTypes.Add(BP.Game.Content.Load<Texture2D>("gem5"));
            GemTypes.Add(BP.Game.Content.Load<Texture2D>("gem6"));
            GemTypes.Add(BP.Game.Content.Load<Texture2D>("gem7"));
            GemTypes.Add(BP.Game.Content.Load<Texture2D>("gem8"));

            List<int> gems = new List<int>();

            // Always a multiple of 8 (x, y)
            for (int i = 0; i < (9 * 8); i++)
            {
                // The 72 entries cycle through 0 to 7, which gives exactly nine jewels of each
                // type. The shuffle only reorders them, so those counts hold on every board.
                gems.Add(i % GemTypes.Count);
            }

            ShuffleList(gems);

            int j = 0;

            // The outer loop runs over columns and the inner one over rows, so jewel j sits at
            // column j / 8, row j % 8. Cells are 70 pixels apart with a 9-pixel margin, so column
            // 2, row 3 is index 19 and starts at (149, 219).
            for (int x = 0; x < 9; x++)
            {
                for (int y = 0; y < 8; y++)
                {
                    BPMiniGame_JewelFlip_Jewel gem = new BPMiniGame_JewelFlip_Jewel();
                    gem.X = 9 + (x * 70);
                    gem.Y = 9 + (y * 70);
                    gem.GemType = gems[j];
                    // Destination equals position, so every jewel starts at rest.
                    gem.DestX = gem.X;
                    gem.DestY = gem.Y;
                    Gems.Add(gem);

                    j++;
                }
            }
        }

        public override void Start()
        {
            TimeStarted = DateTime.Now;
        }

        public override int GetWeight()
        {
            // For example, a score of 200 after 80 seconds gives 100 - 10 = 90 before MinMax is
            // applied.
            TimePassed = DateTime.Now.Subtract(TimeStarted);
            // Half the total score, -1 for each 8 seconds they played
            return BPMiniGame.MinMax(TotalScore / 2 - Convert.ToInt32(TimePassed.TotalSeconds / 8));
        }

        public override void MiniGameRender(GameTime gameTime)
        {
            sfcGameWindow.Draw(sfcBackground, Vector2.Zero, Color.White);

            foreach (BPMiniGame_JewelFlip_Jewel gem in Gems)
            {
                if (!gem.Removed)
                {
                    // Drawn at the current, possibly moving, position at 64x64, which leaves a
                    // 6-pixel gap in the 70-pixel grid.
                    sfcGameWindow.Draw(GemTypes[gem.GemType], new Rectangle(gem.X, gem.Y, 64, 64), Color.White);

                    if (SelectedGem == gem)
                    {
                        sfcGameWindow.Draw(BP.sfcSelected64, new Vector2(gem.X, gem.Y), Color.White);
                    }
                }
            }

            if (!GameOver)
            {
                // The cursor and the ready graphic below are drawn only while play is still going.
                sfcGameWindow.Draw(BP.sfcSelected64, new Vector2(SelectedPos.X, SelectedPos.Y), Color.White);
            }

            sfcGameWindow.DrawString(BP.fntLarge, "Score: " + String.Format("{0:#,0}", TotalScore), new Vector2(20, 575), Color.Black);

            if (!GameOver)
            {
                sfcGameWindow.Draw(sfcReady, new Vector2(430, 565), Color.White);
            }
        }

        public override void Tick(float elapsed)
        {
            // Finished?
            if (GameOver && GameOverTimer + 250 < Environment.TickCount)
            {
                // Only ticks that take a scoring step return early. Other ticks after game over
                // still run the movement code below, so jewels that were mid-slide finish their
                // move.
                GameOverTimer = Environment.TickCount;

                if (GameOverCounter == Gems.Count)
                {
                    Success();
                    return;
                }

                // Skips jewels already taken as part of an earlier group. Reaching the end of the
                // list this way also finishes the game.
                while (Gems[GameOverCounter].Removed)
                {
                    GameOverCounter++;

                    if (GameOverCounter == Gems.Count)
                    {
                        Success();
                        return;
                    }
                }

                // RemoveGem returns the size of the connected same-type group, so a lone jewel
                // scores 2 and a group of three scores 8. GameOverCounter is not advanced here;
                // the now-removed jewel is skipped by the loop above on the next step.
                TotalScore += Convert.ToInt32(Math.Pow(2, RemoveGem(Gems[GameOverCounter])));
                
                return;
            }

            // Each moving jewel speeds up by one pixel per tick toward its destination, settling Y
            // first and then X, and snaps onto the destination when it would overshoot. Starting
            // from the ±1 that SwapGems sets, a 70-pixel move uses speeds 2 through 12 and arrives
            // on the eleventh tick: 2+...+11 = 65, then 77 is clamped to 70.
            foreach (BPMiniGame_JewelFlip_Jewel jewel in Gems)
            {
                if (jewel.X != jewel.DestX || jewel.Y != jewel.DestY)
                {
                    if (jewel.Y != jewel.DestY)
                    {
                        if (jewel.Y < jewel.DestY)
                        {
                            jewel.Speed++;
                        }
                        else
                        {
                            jewel.Speed--;
                        }

                        jewel.Y += jewel.Speed;

                        // The sign of the speed tells which side an overshoot would be on.
                        // Clamping also zeroes Speed, so the X phase of a move starts from rest.
                        if (jewel.Speed > 0 && jewel.Y >= jewel.DestY)
                        {
                            jewel.Y = jewel.DestY;
                            jewel.Speed = 0;
                        }
                        else if (jewel.Speed < 0 && jewel.Y <= jewel.DestY)
                        {
                            jewel.Y = jewel.DestY;
                            jewel.Speed = 0;
                        }
                    }
                    else if (jewel.X != jewel.DestX)
                    {
                        if (jewel.X < jewel.DestX)
                        {
                            jewel.Speed++;
                        }
                        else
                        {
                            jewel.Speed--;
                        }

                        jewel.X += jewel.Speed;

                        if (jewel.Speed > 0 && jewel.X >= jewel.DestX)
                        {
                            jewel.X = jewel.DestX;
                            jewel.Speed = 0;
                        }
                        else if (jewel.Speed < 0 && jewel.X <= jewel.DestX)
                        {
                            jewel.X = jewel.DestX;
                            jewel.Speed = 0;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Allows the swap if either jewel would touch its own type after the exchange. On refusal
        /// it plays the error sound and drops the selection itself, so callers only need to return.
        /// </summary>
        private bool CanSwitch(BPMiniGame_JewelFlip_Jewel gem1, BPMiniGame_JewelFlip_Jewel gem2)
        {
            if (GemMatches(gem1, gem2)) return true;
            if (GemMatches(gem2, gem1)) return true;

            BP.PlaySound("wrong");
            SelectedGem = null;

            return false;
        }

        /// <summary>
        /// Returns the jewel at position as it will be after the swap. If that cell holds match,
        /// the jewel moving away, then its partner replace is returned, because the partner will
        /// take that cell. For example, when checking gem1 from index 10 into index 11, neighbour
        /// 10 is gem1 itself and is read as gem2.
        /// </summary>
        private BPMiniGame_JewelFlip_Jewel AutoSubstituteGem(int position, BPMiniGame_JewelFlip_Jewel match, BPMiniGame_JewelFlip_Jewel replace)
        {
            BPMiniGame_JewelFlip_Jewel gemtocheck = Gems[position];

            if (gemtocheck == match)
            {
                return replace;
            }

            return gemtocheck;
        }

        /// <summary>
        /// Checks whether gem1, once swapped into gem2's cell, would sit next to a jewel of its own
        /// type.
        /// </summary>
        private bool GemMatches(BPMiniGame_JewelFlip_Jewel gem1, BPMiniGame_JewelFlip_Jewel gem2)
        {
            int gemtype = gem1.GemType;
            // Neighbours are looked up around gem2's index, which is the cell gem1 would move
            // into.
            int position = Gems.IndexOf(gem2);

            // Check using DivRem
            int remain = 0;
            // The quotient is the column (0 to 8) and the remainder is the row (0 to 7). The
            // bounds checks below stop -8 and +8 from leaving the board and stop -1 and +1 from
            // wrapping into the next column.
            int x = DivRem(position, 8, out remain);

            // Check left (- 8)
            if (x > 0 && AutoSubstituteGem(position - 8, gem1, gem2).GemType == gemtype) return true;

            // Check right (+ 8)
            if (x < 8 && AutoSubstituteGem(position + 8, gem1, gem2).GemType == gemtype) return true;

            // Check up (- 1)
            if (remain > 0 && AutoSubstituteGem(position - 1, gem1, gem2).GemType == gemtype) return true;

            // Check down (+ 1)
            if (remain < 7 && AutoSubstituteGem(position + 1, gem1, gem2).GemType == gemtype) return true;

            return false;
        }

        private void KeyPress(Keys key)
        {
            // Input is ignored once scoring has begun.
            if (GameOver) return;

            switch (key)
            {
                case Keys.Up:
                    {
                        if (SelectedPos.Y > 9)
                        {
                            SelectedPos.Y -= 70;
                        }

                        break;
                    }
                case Keys.Down:
                    {
                        if (SelectedPos.Y < 499)
                        {
                            SelectedPos.Y += 70;
                        }

                        break;
                    }
                case Keys.Left:
                    {
                        if (SelectedPos.X > 9)
                        {
                            SelectedPos.X -= 70;
                        }

                        break;
                    }
                case Keys.Right:
                    {
                        if (SelectedPos.X < 569)
                        {
                            SelectedPos.X += 70;
                        }

                        break;
                    }
                // Finds the cell under the cursor by destination rather than by current position,
                // so a jewel that is still sliding can be picked by the cell it is heading to.
                case Keys.A:
                    {
                        foreach (BPMiniGame_JewelFlip_Jewel gem in Gems)
                        {
                            // Check rect
                            if (PointOverRect(SelectedPos.X, SelectedPos.Y, gem.DestX, gem.DestY, 64, 64))
                            {
                                if (gem.Removed)
                                {
                                    break;
                                }

                                // Pressing A again on the selected jewel deselects it. The first
                                // press on a different jewel selects it, and a second press on
                                // another jewel tries a swap.
                                if (SelectedGem == gem)
                                {
                                    // Unselect
                                    SelectedGem = null;
                                    break;
                                }

                                if (SelectedGem == null)
                                {
                                    // Select
                                    SelectedGem = gem;
                                    break;
                                }

                                // If it's not adjacent...
                                if (!GemsAreAdjacent(SelectedGem, gem))
                                {
                                    BP.PlaySound("wrong");
                                    SelectedGem = null;
                                    break;
                                }

                                // SwapGems still runs CanSwitch, so an adjacent pair can be
                                // refused there.
                                SwapGems(SelectedGem, gem);
                                break;
                            }
                        }

                        break;
                    }
                case Keys.X:
                    {
                        GameOver = true;
                        GameOverTimer = Environment.TickCount;

                        break;
                    }
            }
        }

        /// <summary>
        /// Manhattan distance of exactly one cell (70 pixels), measured on destinations. Orthogonal
        /// neighbours match, diagonal ones give 140 and the same jewel gives 0.
        /// </summary>
        private static bool GemsAreAdjacent(BPMiniGame_JewelFlip_Jewel gem1, BPMiniGame_JewelFlip_Jewel gem2)
        {
            return Math.Abs(gem1.DestX - gem2.DestX) + Math.Abs(gem1.DestY - gem2.DestY) == 70;
        }

        private void SwapGems(BPMiniGame_JewelFlip_Jewel gem1, BPMiniGame_JewelFlip_Jewel gem2)
        {
            if (!CanSwitch(gem1, gem2)) return;

            BP.PlaySound("swoosh_long");
            SelectedGem = null;

            // Destinations are swapped rather than taken from the current X and Y, so a jewel
            // that is still moving goes on to a grid cell.
            Point dest1 = new Point(gem1.DestX, gem1.DestY);

            gem1.DestX = gem2.DestX;
            gem1.DestY = gem2.DestY;

            gem2.DestX = dest1.X;
            gem2.DestY = dest1.Y;

            // The initial ±1 only sets the direction of the first step; Tick then adjusts Speed
            // toward the destination on each tick.
            if (gem1.DestX < gem1.X || gem1.DestY < gem1.Y)
            {
                gem1.Speed = -1;
            }
            else
            {
                gem1.Speed = 1;
            }

            if (gem2.DestX < gem2.X || gem2.DestY < gem2.Y)
            {
                gem2.Speed = -1;
            }
            else
            {
                gem2.Speed = 1;
            }

            // Gems must follow cell order, so the two jewels also trade list slots. The higher
            // index is removed first so the lower one stays valid, and the lower slot is refilled
            // first so the second insert lands at its original index. For example, with pos1 = 19
            // and pos2 = 11: remove 19, then 11, insert gem1 at 11, then gem2 at 19.
            int pos1 = Gems.IndexOf(gem1);
            int pos2 = Gems.IndexOf(gem2);

            if (pos1 > pos2)
            {
                Gems.RemoveAt(pos1);
                Gems.RemoveAt(pos2);

                Gems.Insert(pos2, gem1);
                Gems.Insert(pos1, gem2);
            }
            else
            {
                Gems.RemoveAt(pos2);
                Gems.RemoveAt(pos1);

                Gems.Insert(pos1, gem2);
                Gems.Insert(pos2, gem1);
            }
        }

        /// <summary>
        /// Flood-fills the same-type group containing gem through its four neighbours and returns
        /// how many jewels it removed. An already removed jewel counts as 0.
        /// </summary>
        private int RemoveGem(BPMiniGame_JewelFlip_Jewel gem)
        {
            if (gem.Removed)
            {
                return 0;
            }

            // Marking the jewel before recursing stops two like neighbours from removing each
            // other back and forth without end.
            gem.Removed = true;

            if (SelectedGem == gem)
            {
                // Unselect
                SelectedGem = null;
            }

            int i = Gems.IndexOf(gem);

            int remain = 0;
            // Same column and row split as in GemMatches, used to keep neighbour lookups on the
            // board.
            int x = DivRem(i, 8, out remain);
            int extrapoints = 1;

            if (remain > 0 && Gems[i - 1].GemType == gem.GemType)
            {
                extrapoints += RemoveGem(Gems[i - 1]); // Up (-1)
            }

            if (remain < 7 && Gems[i + 1].GemType == gem.GemType)
            {
                extrapoints += RemoveGem(Gems[i + 1]); // Down (+1)
            }

            if (x > 0 && Gems[i - 8].GemType == gem.GemType)
            {
                extrapoints += RemoveGem(Gems[i - 8]); // Left (-8)
            }

            if (x < 8 && Gems[i + 8].GemType == gem.GemType)
            {
                extrapoints += RemoveGem(Gems[i + 8]); // Right (+8)
            }


            // The sound plays once for each jewel removed, so a large group plays it many times.
            BP.PlaySound("gem_select");

            return extrapoints;
        }
    }
}
