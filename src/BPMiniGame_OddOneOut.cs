/*
 * Runs a find-the-unique-card mini-game on a 9 by 8 grid of card slots. Start raises the level to
 * 1, and each level's GenerateLayout scatters a set number of cards where card type 0 appears once
 * and every other type at least twice. KeyPress moves the selection box and, on A, compares the
 * selected slot with the cards. Tick holds the result for 500 ms, then moves one level up or down
 * through CreateLevel. Falling to level 0 ends in failure and reaching level 9 in success, and the
 * score drops with each wrong pick and each elapsed second.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace BPXNA
{
    public class BPMiniGame_OddOneOut : BPMiniGame
    {
        private enum GameStates
        {
            WAITING, CORRECT, WRONG
        }

        /// <summary>
        /// One card on the board: CardType indexes CardTypes, and X and Y are copied from an entry
        /// of Coordinates, which is how KeyPress matches a card to the selection.
        /// </summary>
        private class BPMiniGame_OddOneOut_Item
        {
            public int CardType;
            public int X;
            public int Y;
        }
        
        private int Level = 0;
        private int NumWrong = 0;
        DateTime TimeStarted;
        TimeSpan TimePassed;
        Texture2D sfcBackground = BP.Game.Content.Load<Texture2D>("oddoneout");
        List<Texture2D> CardTypes = new List<Texture2D>();
        List<Point> Coordinates = new List<Point>();
        List<BPMiniGame_OddOneOut_Item> Items = new List<BPMiniGame_OddOneOut_Item>();
        /// <summary>
        /// Environment.TickCount when the last pick was judged, or -1 while no result is pending;
        /// Tick uses it to hold CORRECT or WRONG on screen for 500 ms.
        /// </summary>
        int LastStateChange = -1;
        GameStates State;
        /// <summary>
        /// Index into Coordinates, row-major with 9 per row; 40 is row 4, column 4, the slot at
        /// (287, 287).
        /// </summary>
        int Selected = 40;

        public BPMiniGame_OddOneOut()
        {
            GameTitle = "Odd One Out";
            GameHelp = "I'm going to fill your screen with increasing numbers of items. Each of those items appears at least twice, except one item that appears just once. How quickly can you find the item that's by itself?";
            OnKeyPress += new KeyPressHandler(KeyPress);
        }

        protected override void InitGame()
        {
            CardTypes.Add(BP.Game.Content.Load<Texture2D>("card_1"));
            CardTypes.Add(BP.Game.Content.Load<Texture2D>("card_2"));
            CardTypes.Add(BP.Game.Content.Load<Texture2D>("card_3"));
            CardTypes.Add(BP.Game.Content.Load<Texture2D>("card_4"));
            CardTypes.Add(BP.Game.Content.Load<Texture2D>("card_5"));
            CardTypes.Add(BP.Game.Content.Load<Texture2D>("card_6"));
            CardTypes.Add(BP.Game.Content.Load<Texture2D>("card_7"));
            CardTypes.Add(BP.Game.Content.Load<Texture2D>("card_8"));

            // Builds 72 slot positions, 9 columns by 8 rows, 66 px apart from (23, 23); the list
            // index is y * 9 + x, which the arrow keys in KeyPress rely on.
            for(int y = 0; y < 8; y++)
                for(int x = 0; x < 9; x++)
                    Coordinates.Add(new Point(23 + (x * 66), 23 + (y * 66)));
        }

        public override void Start()
        {
            LevelUp();
            TimeStarted = DateTime.Now;
        }

        public override int GetWeight()
        {
            // Starts at 600, takes 50 per wrong pick and 3 per second, then passes through MinMax;
            // for example, 2 wrong picks in 40 seconds give 600 - 100 - 120 = 380. TimePassed is
            // refreshed only in MiniGameRender, so this reads the time of the last rendered frame.
            return MinMax(600 - (NumWrong * 50) - (Convert.ToInt32(TimePassed.TotalSeconds * 3)));
        }

        public override void MiniGameRender(GameTime gameTime)
        {
            TimePassed = DateTime.Now.Subtract(TimeStarted);
            sfcGameWindow.Draw(sfcBackground, Vector2.Zero, Color.White);

            foreach(BPMiniGame_OddOneOut_Item item in Items)
            {
                sfcGameWindow.Draw(CardTypes[item.CardType], new Vector2(item.X, item.Y), Color.White);
            }

            sfcGameWindow.Draw(BP.sfcSelected64, new Vector2(Coordinates[Selected].X, Coordinates[Selected].Y), Color.White);

            switch(State)
            {
                case GameStates.CORRECT:
                    RenderCorrect();
                    break;

                case GameStates.WRONG:
                    RenderWrong();
                    break;
            }

            // Seconds below 10 get a leading zero, so 65 seconds shows as 1:05 and not 1:5.
            if(TimePassed.Seconds < 10)
                sfcGameWindow.DrawString(BP.fntLarge, TimePassed.Minutes + ":0" + TimePassed.Seconds, new Vector2(270f, 560f), Color.White);
            else
                sfcGameWindow.DrawString(BP.fntLarge, TimePassed.Minutes + ":" + TimePassed.Seconds, new Vector2(270f, 560f), Color.White);
        }

        public override void Tick(float elapsed)
        {
            // Waits until 500 ms have passed since the pick, so the result overlay stays visible
            // before the board is rebuilt; resetting to -1 keeps the level change from repeating
            // on later ticks.
            if(LastStateChange != -1 && LastStateChange + 500 < Environment.TickCount)
            {
                switch(State)
                {
                    case GameStates.CORRECT:
                        LevelUp();
                        break;

                    case GameStates.WRONG:
                        LevelDown();
                        break;
                }

                LastStateChange = -1;
            }
        }

        private void KeyPress(Keys key)
        {
            // Input is ignored while a result is showing, so a second pick cannot be judged before
            // Tick changes the level.
            if(State != GameStates.WAITING)
                return;

            switch(key)
            {
                case Keys.Up:
                    // Up and Down step by a full row of 9; the bounds 8 and 63 keep the index
                    // within 0 to 71.
                    if(Selected > 8)
                        Selected -= 9;
                    break;

                case Keys.Down:
                    if(Selected < 63)
                        Selected += 9;
                    break;

                case Keys.Left:
                    if(Selected > 0)
                        Selected -= 1;
                    break;

                case Keys.Right:
                    if(Selected < 71)
                        Selected += 1;
                    break;

                case Keys.A:
                    foreach(BPMiniGame_OddOneOut_Item item in Items)
                    {
                        // A slot with no card matches nothing, so pressing A on an empty slot
                        // neither scores nor sets a result.
                        if(Coordinates[Selected].X == item.X && Coordinates[Selected].Y == item.Y)
                        {
                            if(item.CardType == 0)
                            {
                                State = GameStates.CORRECT;
                                BP.PlaySound("bounce");
                            }
                            else
                            {
                                State = GameStates.WRONG;
                                BP.PlaySound("wrong");
                            }

                            LastStateChange = Environment.TickCount;
                            break;
                        }
                    }

                    break;
            }
        }

        public void LevelUp()
        {
            State = GameStates.WAITING;
            Level++;
            CreateLevel();
        }

        public void LevelDown()
        {
            State = GameStates.WAITING;
            // A wrong pick costs a level as well as counting in NumWrong; at level 1 this drops to
            // 0, and CreateLevel then reports failure.
            Level--;
            NumWrong++;
            CreateLevel();
        }

        public void CreateLevel()
        {
            // Levels 1 to 8 show 5, 9, 15, 21, 27, 35, 45 and 56 cards; the largest still fits in
            // the 72 slots.
            switch(Level)
            {
                case 0:
                    Failure();
                    break;

                case 1:
                    GenerateLayout(5);
                    break;

                case 2:
                    GenerateLayout(9);
                    break;

                case 3:
                    GenerateLayout(15);
                    break;

                case 4:
                    GenerateLayout(21);
                    break;

                case 5:
                    GenerateLayout(27);
                    break;

                case 6:
                    GenerateLayout(35);
                    break;

                case 7:
                    GenerateLayout(45);
                    break;

                case 8:
                    GenerateLayout(56);
                    break;

                case 9:
                    Success();
                    break;
            }
        }

        public void GenerateLayout(int num)
        {
            Items.Clear();

            // Shuffling the textures changes which picture sits at index 0, the unique one, from
            // level to level, while the type numbers stay fixed.
            ShuffleList(CardTypes);

            List<Point> TempCoordinates = new List<Point>();
            foreach(Point point in Coordinates)
                TempCoordinates.Add(point);

            // Taking the first num entries of a shuffled copy gives distinct random slots without
            // reordering Coordinates, whose order KeyPress depends on.
            ShuffleList(TempCoordinates);

            int CardType = 1;
            int Done = 0;

            BPMiniGame_OddOneOut_Item Item0 = new BPMiniGame_OddOneOut_Item();
            Item0.X = TempCoordinates[0].X;
            Item0.Y = TempCoordinates[0].Y;
            Item0.CardType = 0;
            Items.Add(Item0);

            // The other num - 1 cards go out in pairs, types 1, 1, 2, 2 and so on up to 7, then
            // wrap back to 1, never 0. With 5 cards the four extras are 1, 1, 2, 2; with 56 cards
            // the 55 extras run three full cycles of 14, then 1, 1 through 6, 6 and a single 7, a
            // type already placed earlier.
            for(int i = 1; i < num; i++)
            {
                BPMiniGame_OddOneOut_Item item = new BPMiniGame_OddOneOut_Item();
                item.X = TempCoordinates[i].X;
                item.Y = TempCoordinates[i].Y;
                item.CardType = CardType;
                Done++;

                if(Done == 2)
                {
                    Done = 0;
                    CardType++;
                }

                if(CardType >= CardTypes.Count)
                    CardType = 1;

                Items.Add(item);
            }
        }
    }
}
