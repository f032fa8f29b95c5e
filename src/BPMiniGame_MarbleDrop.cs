/*
 * Runs a placement game. Start builds a reference layout of 16 random marbles, four to a column
 * over four columns, and the player must drop the same marbles, in a fixed queue order, into four
 * empty columns so that every column matches. MarbleOrder serves both as the queue and as the list
 * of dropped marbles, with MarblePosition pointing at the next one to drop. KeyDown moves the aim,
 * calls MakeMove and checks the partial answer after every drop. Tick animates marbles toward
 * DestPos with smoothstep and drifts a cloud, and 1250 ms after the round ends it calls Success or
 * Failure.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace BPXNA
{
    public class BPMiniGame_MarbleDrop : BPMiniGame
    {
        /// <summary>
        /// Scales applied to the 128-pixel marble texture. 0.34375 gives 44 pixels, matching the
        /// reference marbles, and 0.546875 gives 70 pixels for marbles still in the queue.
        /// </summary>
        private const float MarbleScaleSmall = 0.34375f;
        private const float MarbleScaleBig = 0.546875f;

        private class BPMiniGame_MarbleDrop_Marble
        {
            /// <summary>
            /// Index into MarbleTypes.
            /// </summary>
            public int Type;
            /// <summary>
            /// StartPos and DestPos are the two ends of the current animation, and AnimPos is its
            /// progress from 0 to 1. Pos is the interpolated centre where the marble is drawn.
            /// </summary>
            public Vector2 StartPos;
            public Vector2 Pos;
            public Vector2 DestPos;
            public float AnimPos;
            /// <summary>
            /// Set once the marble has been dropped into a player column. Placed marbles no longer
            /// take queue slots.
            /// </summary>
            public bool Placed;
        }

        /// <summary>
        /// Index in MarbleOrder of the next marble to drop. It only increases, by one per drop, up
        /// to 16.
        /// </summary>
        int MarblePosition = 0;

        DateTime TimeStarted;
        TimeSpan TimePassed;

        Texture2D sfcBackground = BP.Game.Content.Load<Texture2D>("marbledrop");
        Texture2D sfcCloud = BP.Game.Content.Load<Texture2D>("cloud");
        Vector2 CloudPos = new Vector2();

        List<Texture2D> MarbleTypes = new List<Texture2D>();
        List<BPMiniGame_MarbleDrop_Marble> MarbleOrder = new List<BPMiniGame_MarbleDrop_Marble>();

        /// <summary>
        /// Marble types of the reference layout, bottom first. Each list ends up with exactly four
        /// entries.
        /// </summary>
        List<int> OriginalFirstCol = new List<int>();
        List<int> OriginalSecondCol = new List<int>();
        List<int> OriginalThirdCol = new List<int>();
        List<int> OriginalFourthCol = new List<int>();

        /// <summary>
        /// Types the player has dropped into each column, bottom first, with at most four per
        /// column.
        /// </summary>
        List<int> PlayerFirstCol = new List<int>();
        List<int> PlayerSecondCol = new List<int>();
        List<int> PlayerThirdCol = new List<int>();
        List<int> PlayerFourthCol = new List<int>();

        private Texture2D sfcArrow = BP.Game.Content.Load<Texture2D>("arrow_down_yellow");
        /// <summary>
        /// The column being aimed at, 1 to 4.
        /// </summary>
        private int SelectedPos = 1;

        /// <summary>
        /// Environment.TickCount when the round ended, or 0 while it is still running. A non-zero
        /// value blocks any further drops.
        /// </summary>
        private int GameFinishTime = 0;
        private bool IsSuccess;

        public BPMiniGame_MarbleDrop()
        {
            GameTitle = "Marble Drop";
            GameHelp = "On the left I have dropped some marbles into a frame. On the right is a frame with no marbles in. Using Left and Right to aim, press A to drop marbles into the frame - you need to get them in the same positions as me!";

            MiniGameType = BPMiniGameTypes.LIVELY;

            OnKeyPress += new BPMiniGame.KeyPressHandler(KeyDown);
        }

        protected override void InitGame()
        {
            MarbleTypes.Add(BP.Game.Content.Load<Texture2D>("marble_red_big"));
            MarbleTypes.Add(BP.Game.Content.Load<Texture2D>("marble_green_big"));
            MarbleTypes.Add(BP.Game.Content.Load<Texture2D>("marble_blue_big"));
            MarbleTypes.Add(BP.Game.Content.Load<Texture2D>("marble_purple_big"));
            MarbleTypes.Add(BP.Game.Content.Load<Texture2D>("marble_yellow_big"));

            ResetCloudPos();
        }

        private void KeyDown(Keys key)
        {
            // Aiming still works after the round ends; only dropping is blocked.
            if (key == Keys.Left && SelectedPos > 1)
            {
                SelectedPos--;
            }

            if (key == Keys.Right && SelectedPos < 4)
            {
                SelectedPos++;
            }

            if (key == Keys.A && GameFinishTime == 0)
            {
                // A press on a full column is ignored, so nothing is placed and no check runs. The
                // x values are the horizontal centres of the four player columns.
                switch (SelectedPos)
                {
                    case 1:
                        if (PlayerFirstCol.Count == 4) return;
                        MakeMove(PlayerFirstCol, 367);
                        break;

                    case 2:
                        if (PlayerSecondCol.Count == 4) return;
                        MakeMove(PlayerSecondCol, 426);
                        break;

                    case 3:
                        if (PlayerThirdCol.Count == 4) return;
                        MakeMove(PlayerThirdCol, 485);
                        break;

                    case 4:
                        if (PlayerFourthCol.Count == 4) return;
                        MakeMove(PlayerFourthCol, 545);
                        break;
                }

                // Once all 16 marbles are placed, the final result is whatever the full comparison
                // gives.
                if (PlayerFirstCol.Count == 4 && PlayerSecondCol.Count == 4 && PlayerThirdCol.Count == 4 && PlayerFourthCol.Count == 4)
                {
                    // Finished
                    IsSuccess = CheckAnswer();
                    GameFinishTime = Environment.TickCount;
                    return;
                }

                // A partial layout that already differs from the reference ends the round at once
                // as a failure.
                if (!CheckAnswer())
                {
                    IsSuccess = false;
                    GameFinishTime = Environment.TickCount;
                    return;
                }

            }
        }

        /// <summary>
        /// Compares each player column with the reference only up to the number of marbles the
        /// player has dropped there, so an incomplete but correct board passes. For example, with a
        /// reference first column of [2, 0, 4, 1], a player column of [2, 0] passes, while [2, 3]
        /// fails on index 1.
        /// </summary>
        bool CheckAnswer()
        {
            for (int i = 0; i < OriginalFirstCol.Count; i++)
            {
                if (PlayerFirstCol.Count > i)
                {
                    if (OriginalFirstCol[i] != PlayerFirstCol[i])
                    {
                        return false;
                    }
                }
            }

            for (int i = 0; i < OriginalSecondCol.Count; i++)
            {
                if (PlayerSecondCol.Count > i)
                {
                    if (OriginalSecondCol[i] != PlayerSecondCol[i])
                    {
                        return false;
                    }
                }
            }

            for (int i = 0; i < OriginalThirdCol.Count; i++)
            {
                if (PlayerThirdCol.Count > i)
                {
                    if (OriginalThirdCol[i] != PlayerThirdCol[i])
                    {
                        return false;
                    }
                }
            }

            for (int i = 0; i < OriginalFourthCol.Count; i++)
            {
                if (PlayerFourthCol.Count > i)
                {
                    if (OriginalFourthCol[i] != PlayerFourthCol[i])
                    {
                        return false;
                    }
                }
            }


            return true;
        }

        /// <summary>
        /// Sends the next queued marble to the next free slot of the chosen column. Slot n has its
        /// centre at 499 - n * 60, so the slots sit at 499, 439, 379 and 319. These are level with
        /// the centres of the reference marbles, whose 44-pixel squares start at 477 - j * 60.
        /// </summary>
        void MakeMove(List<int> playerlist, int xoffset)
        {
            BP.PlaySound("beep");
        
            MarbleOrder[MarblePosition].Placed = true;
            MarbleOrder[MarblePosition].DestPos = new Vector2(xoffset, 499 - (playerlist.Count * 60));
            MarbleOrder[MarblePosition].StartPos = MarbleOrder[MarblePosition].Pos;
            MarbleOrder[MarblePosition].AnimPos = 0.0f;
            playerlist.Add(MarbleOrder[MarblePosition++].Type);

            // The remaining queue marbles restart their animation from where they are now. When
            // ReorderMarbles moves each one a slot forward, they glide there instead of jumping.
            foreach (BPMiniGame_MarbleDrop_Marble marble in MarbleOrder)
            {
                if (!marble.Placed)
                {
                    marble.StartPos = marble.Pos;
                    marble.AnimPos = 0.0f;
                }
            }

            ReorderMarbles();
        }

        public override void Start()
        {
            TimeStarted = DateTime.Now;
            GenerateBoard();
        }

        public override void MiniGameRender(GameTime gameTime)
        {
            sfcGameWindow.Draw(sfcBackground, Vector2.Zero, Color.White);
            sfcGameWindow.Draw(sfcCloud, CloudPos, Color.White);

            for(int j = 0; j < OriginalFirstCol.Count; j++)
            {
                sfcGameWindow.Draw(MarbleTypes[OriginalFirstCol[j]], new Rectangle(72, 477 - (j * 60), 44, 44), Color.White);
            }

            for(int j = 0; j < OriginalSecondCol.Count; j++)
            {
                sfcGameWindow.Draw(MarbleTypes[OriginalSecondCol[j]], new Rectangle(131, 477 - (j * 60), 44, 44), Color.White);
            }

            for(int j = 0; j < OriginalThirdCol.Count; j++)
            {
                sfcGameWindow.Draw(MarbleTypes[OriginalThirdCol[j]], new Rectangle(190, 477 - (j * 60), 44, 44), Color.White);
            }

            for(int j = 0; j < OriginalFourthCol.Count; j++)
            {
                sfcGameWindow.Draw(MarbleTypes[OriginalFourthCol[j]], new Rectangle(250, 477 - (j * 60), 44, 44), Color.White);
            }

            foreach (BPMiniGame_MarbleDrop_Marble marble in MarbleOrder)
            {
                if (marble.Placed)
                {
                    // A dropped marble shrinks from queue size to reference size as its animation
                    // progresses; once AnimPos stays at 1, it keeps the small size.
                    sfcGameWindow.Draw(MarbleTypes[marble.Type], marble.Pos, new Rectangle(0, 0, 128, 128), Color.White, 0.0f, new Vector2(64, 64), MathHelper.SmoothStep(MarbleScaleBig, MarbleScaleSmall, marble.AnimPos), SpriteEffects.None, 0.0f);
                }
                else
                {
                    sfcGameWindow.Draw(MarbleTypes[marble.Type], marble.Pos, new Rectangle(0, 0, 128, 128), Color.White, 0.0f, new Vector2(64, 64), MarbleScaleBig, SpriteEffects.None, 0.0f);
                }
            }

            // The arrow steps 59 pixels per column, starting at x 350 for column 1.
            sfcGameWindow.Draw(sfcArrow, new Vector2(350 + ((SelectedPos - 1) * 59), 240), Color.White);
        }

        public override void Tick(float elapsed)
        {
            // The 1250 ms pause lets the last drop be seen before Success or Failure is called.
            if (GameFinishTime != 0 && GameFinishTime + 1250 < Environment.TickCount)
            {
                if (IsSuccess)
                {
                    Success();
                }
                else
                {
                    Failure();
                }
            }

            // The cloud drifts left at 50 per unit of elapsed and wraps back to the right once it
            // is fully past -150.
            CloudPos.X -= 50 * elapsed;

            if (CloudPos.X < -150)
            {
                ResetCloudPos();
            }

            foreach (BPMiniGame_MarbleDrop_Marble marble in MarbleOrder)
            {
                // AnimPos rises by 2 per unit of elapsed, so a move lasts half of that unit. On
                // reaching 1, the marble snaps to DestPos, which ends its animation.
                if (marble.Pos != marble.DestPos)
                {
                    marble.AnimPos += 2.0f * elapsed;

                    if (marble.AnimPos >= 1.0f)
                    {
                        marble.AnimPos = 1.0f;
                        marble.StartPos = marble.DestPos;
                        marble.Pos = marble.DestPos;
                    }
                    else
                    {
                        marble.Pos = Vector2.SmoothStep(marble.StartPos, marble.DestPos, marble.AnimPos);
                    }
                }
            }
        }

        void ResetCloudPos()
        {
            CloudPos.X = 690;
            // Each pass of the cloud uses a fresh random height.
            CloudPos.Y = Player.Rand.Next(-40, 160);
        }

        void GenerateBoard()
        {
            // Holds the column numbers 1 to 4, four times each. After shuffling, entry i says
            // which reference column marble i goes into, so every column gets exactly four
            // marbles, and the player's drops must follow this same sequence.
            List<int> columns = new List<int>();

            for (int i = 1; i < 5; i++)
            {
                columns.Add(i);
                columns.Add(i);
                columns.Add(i);
                columns.Add(i);
            }

            // Now shuffle so we aren't organised!
            ShuffleList(columns);

            for (int marble = 0; marble < 16; marble++)
            {
                int type = RandomRange(0, MarbleTypes.Count - 1);

                BPMiniGame_MarbleDrop_Marble marbleobj = new BPMiniGame_MarbleDrop_Marble();
                marbleobj.Type = type;

                // Marbles start above the top edge (y -80 and -180). ReorderMarbles then gives
                // them queue destinations, so they slide down into view.
                if (marble < 8)
                {
                    marbleobj.StartPos = marbleobj.Pos = new Vector2(586 - (76 * marble), -80);
                }
                else
                {
                    marbleobj.StartPos = marbleobj.Pos = new Vector2(54 + (76 * (marble - 8)), -180);
                }

                MarbleOrder.Add(marbleobj);

                switch (columns[marble])
                {
                    case 1: OriginalFirstCol.Add(type); break;
                    case 2: OriginalSecondCol.Add(type); break;
                    case 3: OriginalThirdCol.Add(type); break;
                    case 4: OriginalFourthCol.Add(type); break;
                }
            }

            ReorderMarbles();
        }

        /// <summary>
        /// Assigns queue slots to unplaced marbles in MarbleOrder order. The first eight go on the
        /// lower row (y 132) from x 586 leftward in 76-pixel steps, and the rest go on the upper
        /// row (y 56) from x 54 rightward. For example, after three drops the fourth marble takes
        /// the first slot at (586, 132).
        /// </summary>
        public void ReorderMarbles()
        {
            int X = 0;

            foreach (BPMiniGame_MarbleDrop_Marble marbleobj in MarbleOrder)
            {
                if (!marbleobj.Placed)
                {
                    if (X < 8)
                    {
                        marbleobj.DestPos = new Vector2(586 - (76 * X), 132);
                    }
                    else
                    {
                        marbleobj.DestPos = new Vector2(54 + (76 * (X - 8)), 56);
                    }

                    X++;
                }
            }
        }

        public override int GetWeight()
        {
            if (IsSuccess)
            {
                TimePassed = DateTime.Now.Subtract(TimeStarted);
                // Score of 530 minus 3 points every second
                return BPMiniGame.MinMax(530 - Convert.ToInt32(TimePassed.TotalSeconds * 3));
            }

            return 0;
        }
    }
}
