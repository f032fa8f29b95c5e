/*
 * Runs a 3 by 3 sliding picture puzzle where the piece whose ProperPosition is 8 is the blank.
 * Each item keeps the cell it belongs in and the cell it currently sits in; moves only swap
 * ActualPosition values, and MiniGameRender draws each item's slice of the picture at its current
 * cell. Start scrambles the board with 1000 random legal moves and blanks the last piece. KeyPress
 * moves the selection and slides the chosen piece, and once every item is home Tick calls Success
 * 750 ms later. The score falls by 3 per second until the puzzle is solved.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace BPXNA
{
    public class BPMiniGame_ShufflePuzzler : BPMiniGame
    {
        /// <summary>
        /// RenderRect is the 204 px square cut from the picture that belongs in cell
        /// ProperPosition; an empty rectangle marks the blank.
        /// </summary>
        private class BPMiniGame_ShufflePuzzler_Item
        {
            public int ActualPosition;
            public int ProperPosition;
            public Rectangle RenderRect;
        }

        DateTime TimeStarted;
        TimeSpan TimePassed;
        List<BPMiniGame_ShufflePuzzler_Item> Items = new List<BPMiniGame_ShufflePuzzler_Item>();
        Texture2D sfcLeaves = BP.Game.Content.Load<Texture2D>("leaves");
        Texture2D sfcPicture = BP.Game.Content.Load<Texture2D>("frog");
        Texture2D sfcLines = BP.Game.Content.Load<Texture2D>("shufflelines");
        Texture2D sfcSelected = BP.Game.Content.Load<Texture2D>("selectedshuffler");
        int SelectedPos = 0;
        /// <summary>
        /// Environment.TickCount when the board was first found solved, or -1 while unsolved; it
        /// freezes the timer and triggers Success in Tick.
        /// </summary>
        int SuccessTime = -1;

        public BPMiniGame_ShufflePuzzler()
        {
            GameTitle = "Shuffle Puzzler";
            GameHelp = "Re-arrange the pieces to form the original picture by selecting a piece to move and pressing A. To see how the finished picture should look, hold down X. If you simply can't do it, press Right Trigger to give up!";
            OnKeyPress += new KeyPressHandler(KeyPress);
        }

        protected override void InitGame()
        {
            int Id = 0;

            // Cells are numbered row-major, so cell 5 is row 1, column 2 and its slice starts at
            // (408, 204); every item starts in its home cell.
            for(int y = 0; y < 3; y++)
            {
                for(int x = 0; x < 3; x++)
                {
                    BPMiniGame_ShufflePuzzler_Item item = new BPMiniGame_ShufflePuzzler_Item();
                    item.ProperPosition = Id;
                    item.ActualPosition = Id;
                    item.RenderRect = new Rectangle(x * 204, y * 204, 204, 204);
                    Items.Add(item);
                    Id++;
                }
            }
        }

        private void KeyPress(Keys key)
        {
            switch(key)
            {
                case Keys.Up:
                    if(SelectedPos > 2)
                        SelectedPos -= 3;
                    break;

                case Keys.Down:
                    if(SelectedPos < 6)
                        SelectedPos += 3;
                    break;

                case Keys.Left:
                    // Cells 0, 3 and 6 form the left column and 2, 5 and 8 the right, so these
                    // checks stop the selection from wrapping to another row.
                    if(SelectedPos != 0 && SelectedPos != 3 && SelectedPos != 6)
                        SelectedPos -= 1;
                    
                    break;

                case Keys.Right:
                    if(SelectedPos != 2 && SelectedPos != 5 && SelectedPos != 8)
                        SelectedPos += 1;
                    
                    break;

                case Keys.A:
                    SwapPiece(SelectedPos, false);

                    // Check to see if this is a successful arrangement
                    bool AllCorrect = true;

                    foreach(BPMiniGame_ShufflePuzzler_Item item in Items)
                    {
                        if(item.ActualPosition != item.ProperPosition)
                        {
                            AllCorrect = false;
                            break;
                        }
                    }

                    // SuccessTime is set only on the first solved arrangement, so further moves
                    // cannot postpone Success.
                    if(AllCorrect && SuccessTime == -1)
                        SuccessTime = Environment.TickCount;

                    break;

                case Keys.RightControl:
                    Failure();
                    break;
            }
        }

        private void SwapPiece(int pos, bool initial)
        {
            if(!initial)
                BP.PlaySound("slide");
                                    
            // Each case lists the cell's orthogonal neighbours, padded with -1 to four; corner 0
            // touches only 1 and 3, while centre 4 touches 1, 3, 5 and 7.
            switch(pos)
            {
                case 0:
                    TrySwap(0, 1, 3, -1, -1);
                    break;

                case 1:
                    TrySwap(1, 0, 2, 4, -1);
                    break;

                case 2:
                    TrySwap(2, 1, 5, -1, -1);
                    break;

                case 3:
                    TrySwap(3, 0, 4, 6, -1);
                    break;

                case 4:
                    TrySwap(4, 1, 3, 5, 7);
                    break;

                case 5:
                    TrySwap(5, 2, 4, 8, -1);
                    break;

                case 6:
                    TrySwap(6, 3, 7, -1, -1);
                    break;

                case 7:
                    TrySwap(7, 6, 4, 8, -1);
                    break;

                case 8:
                    TrySwap(8, 5, 7, -1, -1);
                    break;
            }
        }

        private void TrySwap(int clicked, int pos1, int pos2, int pos3, int pos4)
        {
            // A -1 neighbour matches no item and yields null, which the null checks below skip.
            BPMiniGame_ShufflePuzzler_Item item0 = FindItemWithPos(clicked);
            BPMiniGame_ShufflePuzzler_Item item1 = FindItemWithPos(pos1);
            BPMiniGame_ShufflePuzzler_Item item2 = FindItemWithPos(pos2);
            BPMiniGame_ShufflePuzzler_Item item3 = FindItemWithPos(pos3);
            BPMiniGame_ShufflePuzzler_Item item4 = FindItemWithPos(pos4);

            // A piece moves only when one of its neighbours holds the blank, and then the two
            // trade cells; selecting the blank itself, or a piece with no blank beside it, changes
            // nothing.
            if(item1 != null && item1.ProperPosition == 8)
            {
                int t = item1.ActualPosition;
                item1.ActualPosition = item0.ActualPosition;
                item0.ActualPosition = t;
            }
            else if(item2 != null && item2.ProperPosition == 8)
            {
                int t = item2.ActualPosition;
                item2.ActualPosition = item0.ActualPosition;
                item0.ActualPosition = t;
            }
            else if(item3 != null && item3.ProperPosition == 8)
            {
                int t = item3.ActualPosition;
                item3.ActualPosition = item0.ActualPosition;
                item0.ActualPosition = t;
            }
            else if(item4 != null && item4.ProperPosition == 8)
            {
                int t = item4.ActualPosition;
                item4.ActualPosition = item0.ActualPosition;
                item0.ActualPosition = t;
            }

        }

        private BPMiniGame_ShufflePuzzler_Item FindItemWithPos(int pos)
        {
            for(int i = 0; i < Items.Count; i++)
            {
                if(Items[i].ActualPosition == pos)
                    return Items[i];
            }

            return null;
        }

        public override void Start()
        {
            Shuffle();
            // Shuffling before blanking works because TrySwap finds the blank by ProperPosition 8
            // and not by RenderRect; since the scramble uses only legal moves, the pieces can
            // always be slid back into order.
            Items[Items.Count - 1].RenderRect = Rectangle.Empty;
            TimeStarted = DateTime.Now;
        }

        public override int GetWeight()
        {
            // For example, 60 seconds give 500 - 180 = 320 before MinMax.
            return MinMax(500 - (Convert.ToInt32(TimePassed.TotalSeconds * 3)));
        }

        public override void MiniGameRender(GameTime gameTime)
        {
            sfcGameWindow.Draw(sfcLeaves, Vector2.Zero, Color.White);

            if(KeyPressed(Keys.X))
            {
                sfcGameWindow.Draw(sfcPicture, new Vector2(13f, 14f), Color.White);
            }
            else
            {
                // Walks cells 0 to 8 and draws the item sitting in each; DivRem gives row and
                // column, so cell 7 is row 2, column 1 and is drawn at (217, 422).
                for(int i = 0; i <= 8; i++)
                {
                    foreach(BPMiniGame_ShufflePuzzler_Item item in Items)
                    {
                        int x;
                        if(item.ActualPosition == i)
                        {
                            int y = DivRem(i, 3, out x);

                            if(item.RenderRect != Rectangle.Empty)
                                sfcGameWindow.Draw(sfcPicture, new Vector2(13 + (x * 204), 14 + (y * 204)), item.RenderRect, Color.White);

                            if(item.ActualPosition == SelectedPos)
                                sfcGameWindow.Draw(sfcSelected, new Vector2(13 + (x * 204), 14 + (y * 204)), Color.White);
                        }
                    }
                }

                // The grid lines disappear once the board is solved, leaving the whole picture
                // except the blank cell.
                if(SuccessTime == -1)
                    sfcGameWindow.Draw(sfcLines, new Vector2(13f, 14f), Color.White);
            }

            // TimePassed stops updating once SuccessTime is set, so GetWeight sees the solving
            // time.
            if(SuccessTime == -1)
                TimePassed = DateTime.Now.Subtract(TimeStarted);
        }

        public override void Tick(float elapsed)
        {
            if(SuccessTime != -1 && SuccessTime + 750 < Environment.TickCount)
                Success();
        }

        private void Shuffle()
        {
            // Passing true keeps the slide sound from playing during the scramble.
            for(int i = 0; i < 1000; i++)
                SwapPiece(RandomRange(0, 8), true);
        }
    }
}
