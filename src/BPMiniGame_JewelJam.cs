/*
 * Runs a timed match-three puzzle on a grid of 8 rows by 10 columns of 64-pixel gems, stored as
 * Boxes[row][col]. The player picks a row with Up and Down and slides it with Left and Right;
 * HandleMovement moves and wraps the gems each tick, and releasing the key snaps the row to whole
 * cells and calls CheckForMatches. MatchBox flood-fills each match and stamps MatchTime on its
 * gems; Tick removes gems whose fade has run, drops the gems above into the gap, adds new ones at
 * the top and lets them fall. The Locked flag blocks input while gems fall or fade, and after each
 * settle Tick checks again, so cascades keep scoring until no match is left.
 */
namespace BPXNA {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using System;
    using System.Collections.Generic;

    public class BPMiniGame_JewelJam : BPMiniGame {
        /// <summary>
        /// Cell size in pixels; 10 columns of 64 make the 640-pixel row width used for wrapping.
        /// </summary>
        private const int BoxSize = 64;
        private const int HalfBoxSize = 32;

        private Texture2D sfcBackground = BP.Game.Content.Load<Texture2D>("jeweljam");
        /// <summary>
        /// Eight row lists of ten gems; Tick moves gems between lists when it removes a faded gem,
        /// and each row still ends up with ten.
        /// </summary>
        private List<List<BPMiniGame_JewelJam_Box>> Boxes = new List<List<BPMiniGame_JewelJam_Box>>();
        private List<Texture2D> Colours = new List<Texture2D>();
        /// <summary>
        /// True while HandleMovement is sliding the selected row; only then does MiniGameRender
        /// leave that row's X offsets alone, and it snaps every other gem to its column.
        /// </summary>
        private Boolean Movement;
        /// <summary>
        /// Milliseconds a matched gem fades before Tick removes it.
        /// </summary>
        private Int32 DisappearSpeed = 150;
        /// <summary>
        /// Blocks input while true. HandleMovement and KeyPress set it around their own work,
        /// CheckForMatches leaves it true when it finds a match, and Tick keeps it true until every
        /// gem has landed and faded and a fresh check finds nothing.
        /// </summary>
        private Boolean Locked;
        private DateTime TimeStarted;
        private TimeSpan TimePassed;
        /// <summary>
        /// Raised by 2 to the power of the gems matched in one check, and lowered by one on each
        /// row release while above zero.
        /// </summary>
        private Int32 Score;
        /// <summary>
        /// Tick count when the countdown reached zero, or -1; once set, Success is not called
        /// again.
        /// </summary>
        private Int32 SuccessTime = -1;
        /// <summary>
        /// Tick, HandleMovement and both key handlers lock on this while they move gems within or
        /// between the row lists.
        /// </summary>
        private object LockObj = new object();
        /// <summary>
        /// The same list object as Boxes[SelectedRowNum], so reordering it reorders the grid;
        /// KeyPress keeps the two in step.
        /// </summary>
        private List<BPMiniGame_JewelJam_Box> SelectedRow;
        private Int32 SelectedRowNum;

        #region "Construction and Game Logic"

        public BPMiniGame_JewelJam()
            : base() {
            this.MiniGameType = BPMiniGameTypes.AMBIENT;
            this.GameTitle = "Jewel Jam";
            this.GameHelp = "Press Up and Down to select a row of jewels, then hold Left or Right to move that row to match gems. Match three or more to score points; the more you match, the more you score. But hurry - time is short!";
            this.OnKeyPress += new KeyPressHandler(KeyPress);
            this.OnKeyRelease += new KeyReleaseHandler(KeyRelease);
        }

        /// <summary>
        /// Builds 8 rows of 10 random gems, each starting one cell above the screen (Y -64) with
        /// DestY 10 + row * 64, so Tick drops the whole board in. Once the board settles, Tick runs
        /// CheckForMatches, which clears any matches the random colours made.
        /// </summary>
        protected override void InitGame() {
            this.Colours.Add(BP.Game.Content.Load<Texture2D>("gem1"));
            this.Colours.Add(BP.Game.Content.Load<Texture2D>("gem2"));
            this.Colours.Add(BP.Game.Content.Load<Texture2D>("gem3"));
            this.Colours.Add(BP.Game.Content.Load<Texture2D>("gem4"));
            this.Colours.Add(BP.Game.Content.Load<Texture2D>("gem5"));
            this.Colours.Add(BP.Game.Content.Load<Texture2D>("gem6"));
            this.Colours.Add(BP.Game.Content.Load<Texture2D>("gem7"));
            this.Colours.Add(BP.Game.Content.Load<Texture2D>("gem8"));
            for (Int32 row = 0; row < 8; row++) {
                List<BPMiniGame_JewelJam_Box> line = new List<BPMiniGame_JewelJam_Box>();
                for (Int32 col = 0; col < 10; col++) {
                    BPMiniGame_JewelJam_Box box = new BPMiniGame_JewelJam_Box();
                    box.X = col * BoxSize;
                    box.Y = -BoxSize;
                    box.DestY = 10 + row * BoxSize;
                    box.Colour = this.RandomRange(0, this.Colours.Count - 1);
                    line.Add(box);
                }
                this.Boxes.Add(line);
            }
            // Row 4 starts highlighted.
            this.SelectedRowNum = 4;
            this.SelectedRow = this.Boxes[this.SelectedRowNum];
        }

        /// <summary>
        /// Releasing Left or Right snaps the selected row to whole cells, checks for matches and
        /// costs one point. The release is ignored while Locked or when no row is selected.
        /// </summary>
        private void KeyRelease(Keys key) {
            if (this.Locked)
                return;

            if (this.SelectedRow == null)
                return;

            switch (key) {
                case Keys.Left:
                case Keys.Right:
                    lock (this.LockObj) {
                        this.Locked = true;
                        // This gives the row's sub-box offset from the grid, in the range -63 to
                        // 63. X is first rounded to the nearest whole number.
                        Single normalised = Convert.ToInt32(this.SelectedRow[0].X) % BoxSize;
                        // A row already on the grid goes straight to the match check.
                        if (normalised != 0) {
                            Int32 MoveSize = 0;
                            // Offsets above half a cell, or between 0 and minus half a cell, round
                            // right: an offset of 40 moves 24 to reach 64, and -20 moves 20 to
                            // reach 0.
                            if (normalised > HalfBoxSize || (normalised < 0 && normalised > -HalfBoxSize)) {
                                if (normalised > 0)
                                    MoveSize = BoxSize - Convert.ToInt32(normalised);
                                else MoveSize = Math.Abs(Convert.ToInt32(normalised));
                                // A forward walk is fine here: removing at i and inserting at 0
                                // puts every later gem back at its old index, so none is skipped.
                                // A gem pushed to 640 or beyond wraps to the start of the row.
                                for (Int32 i = 0; i < this.SelectedRow.Count; i++) {
                                    BPMiniGame_JewelJam_Box box = this.SelectedRow[i];
                                    box.X += MoveSize;
                                    if (box.X >= 640) {
                                        box.X -= 640;
                                        this.SelectedRow.RemoveAt(i);
                                        this.SelectedRow.Insert(0, box);
                                    }
                                }
                            }
                            else {
                                // The other offsets round left: -40 moves -24 to reach -64, and 20
                                // moves -20 to reach 0.
                                if (normalised < 0)
                                    MoveSize = Math.Abs(Convert.ToInt32(normalised)) - BoxSize;
                                else MoveSize = -Convert.ToInt32(normalised);
                                // In the backward walk, each gem that reaches -64 or less moves to
                                // the end of the list, which only shifts gems already visited.
                                for (Int32 i = this.SelectedRow.Count - 1; i >= 0; i--) {
                                    BPMiniGame_JewelJam_Box box = this.SelectedRow[i];
                                    box.X += MoveSize;
                                    if (box.X <= -BoxSize) {
                                        box.X = 640 + box.X;
                                        this.SelectedRow.RemoveAt(i);
                                        this.SelectedRow.Add(box);
                                    }
                                }
                            }
                        }
                        // CheckForMatches sets Locked to whether it found a match, so the lock
                        // taken above is released when there is none.
                        this.CheckForMatches();
                        if (this.Score > 0)
                            this.Score--;
                    }
                    break;
            }
        }

        /// <summary>
        /// Up and Down move the highlight, clamped to rows 0 to Boxes.Count - 1, and SelectedRow is
        /// repointed at that row's list. Other keys only refresh SelectedRow, and every key is
        /// ignored while Locked.
        /// </summary>
        private void KeyPress(Keys key) {
            if (this.Locked)
                return;

            this.Locked = true;
            lock (this.LockObj) {
                switch (key) {
                    case Keys.Up:
                        if (this.SelectedRowNum > 0)
                            this.SelectedRowNum--;
                        break;
                    case Keys.Down:
                        if (this.SelectedRowNum < (this.Boxes.Count - 1))
                            this.SelectedRowNum++;
                        break;
                }
                this.SelectedRow = this.Boxes[this.SelectedRowNum];
            }
            this.Locked = false;
        }

        public override void Start() {
            this.TimeStarted = DateTime.Now;
        }

        /// <summary>
        /// Integer division: a score of 95 weighs 9 before MinMax.
        /// </summary>
        public override Int32 GetWeight() {
            return BPMiniGame.MinMax(this.Score / 10);
        }

        /// <summary>
        /// In marathon mode MiniGameRender skips the countdown, so the game never ends on time.
        /// </summary>
        public override void SetMarathon() {
            this.MarathonMode = true;
            this.GameHelp = "Drag rows of jewels left and right, matching three or more to score points; the more you match, the more you score.";
        }

        #endregion

        #region "Rendering"

        public override void MiniGameRender(GameTime gameTime) {
            this.sfcGameWindow.Draw(this.sfcBackground, Vector2.Zero, Color.White);
            // A half-transparent white band 68 pixels tall is drawn behind the selected row,
            // starting 2 pixels above its gems' DestY of 10 + row * 64.
            if (this.SelectedRow != null) {
                // Draw in a special background tile over the top of the whole row.
                this.sfcGameWindow.Draw(
                    BP.sfcWhite,
                    new Rectangle(0,
                                  8 + (this.SelectedRowNum * BoxSize),
                                  640,
                                  BoxSize + 4),
                    new Color(255, 255, 255, 128));
            }
            BPMiniGame_JewelJam_Box box;
            int now = Environment.TickCount;
            foreach (List<BPMiniGame_JewelJam_Box> line in Boxes) {
                for (int i = line.Count - 1; i >= 0; i--) {
                    box = line[i];
                    // Each row except the one being slid has its X forced back to column * 64
                    // every frame, so only the moving row shows offsets within a cell.
                    if (this.SelectedRow != line || !this.Movement) {
                        // Make sure we haven't fallen off course.
                        box.X = i * BoxSize;
                    }
                    // A MatchTime of -1 marks a gem that has not been matched.
                    if (box.MatchTime == -1) {
                        // Draw the box unmolested.
                        this.sfcGameWindow.Draw(
                            this.Colours[box.Colour],
                            new Rectangle(
                                Convert.ToInt32(box.X),
                                box.Y,
                                BoxSize,
                                BoxSize),
                            Color.White);
                        // Draw ghosting bits.
                        if (box.X < 0) {
                            // A gem partly past the left edge is drawn a second time at X + 640,
                            // so the part that left shows at the right; the next branch does the
                            // same in the other direction.
                            this.sfcGameWindow.Draw(
                                this.Colours[box.Colour],
                                new Rectangle(
                                    640 + Convert.ToInt32(box.X),
                                    box.Y,
                                    BoxSize,
                                    BoxSize),
                                Color.White);
                        }
                        else if (box.X > 640 - BoxSize) {
                            this.sfcGameWindow.Draw(
                                this.Colours[box.Colour],
                                new Rectangle(
                                    Convert.ToInt32(box.X) - 640,
                                    box.Y,
                                    BoxSize,
                                    BoxSize),
                                Color.White);
                        }
                    }
                    else {
                        // Draw the magical box disappy thing.
                        Int32 timeDiff = now - box.MatchTime;
                        // Once DisappearSpeed has passed, a matched gem is not drawn at all until
                        // Tick removes it.
                        if (timeDiff <= this.DisappearSpeed) {
                            // In here we do all the disappy animation stuff.
                            // We'll make it so it scales, and fades out with alpha.
                            Single percAnim = (Single)timeDiff / this.DisappearSpeed;
                            Single scale = percAnim / 2;
                            Color tinted = new Color(255, 255, 255, Convert.ToInt32(255 - (255 * percAnim)));
                            // The 128-pixel source is drawn about its centre (origin 64, 64) at
                            // the centre of the cell, so it grows in place; at scale 0.5 it covers
                            // exactly one 64-pixel cell.
                            this.sfcGameWindow.Draw(
                                this.Colours[box.Colour],
                                new Vector2(box.X + HalfBoxSize, box.Y + HalfBoxSize),
                                new Rectangle(0, 0, 128, 128),
                                tinted,
                                0f,
                                new Vector2(BoxSize, BoxSize),
                                0.5f + scale,
                                SpriteEffects.None,
                                0);
                            // Ghostings
                            if (box.X < 0) {
                                // Wrap-around copy of a fading gem that sits partly past the left
                                // edge.
                                this.sfcGameWindow.Draw(
                                    this.Colours[box.Colour],
                                    new Vector2(640 + box.X + HalfBoxSize, box.Y + HalfBoxSize),
                                    new Rectangle(0, 0, 128, 128),
                                    tinted,
                                    0f,
                                    new Vector2(BoxSize, BoxSize),
                                    0.5f + scale,
                                    SpriteEffects.None,
                                    0);
                            }
                            else if (box.X > 640 - BoxSize) {
                                this.sfcGameWindow.Draw(
                                    this.Colours[box.Colour],
                                    new Vector2((box.X - 640) + box.X + HalfBoxSize, box.Y + HalfBoxSize),
                                    new Rectangle(0, 0, 128, 128),
                                    tinted,
                                    0f,
                                    new Vector2(BoxSize, BoxSize),
                                    0.5f + scale,
                                    SpriteEffects.None,
                                    0);
                            }
                        }
                    }
                }
            }
            // Counts down two minutes from Start. The end is checked only in the under-ten-seconds
            // branch, which any remaining time of zero or less also takes, because its Seconds is
            // then not above zero.
            if (!this.MarathonMode) {
                this.TimePassed = DateTime.Now.Subtract(this.TimeStarted);
                this.TimePassed = TimeSpan.FromMinutes(2).Subtract(this.TimePassed);
                // Seconds below ten get a leading zero, so 1 minute 5 seconds shows as 1:05.
                if (this.TimePassed.Seconds < 10) {
                    this.sfcGameWindow.DrawString(
                        BP.fntLarge,
                        this.TimePassed.Minutes + ":0" + this.TimePassed.Seconds,
                        new Vector2(520, 570),
                        Color.White);
                    // Ceiling of the remaining seconds is zero or less only once no time is left
                    // (0.3 gives 1, -0.3 gives 0); SuccessTime stops later frames from calling
                    // Success again.
                    if (Math.Ceiling(this.TimePassed.TotalSeconds) <= 0 && this.SuccessTime == -1) {
                        this.SuccessTime = Environment.TickCount;
                        this.Success();
                    }
                }
                else {
                    this.sfcGameWindow.DrawString(
                        BP.fntLarge,
                        this.TimePassed.Minutes + ":" + this.TimePassed.Seconds,
                        new Vector2(520, 570),
                        Color.White);
                }
            }
            // {0:#,0} adds group separators, so 12345 shows as 12,345.
            this.sfcGameWindow.DrawString(
               BP.fntLarge,
               String.Format("Score: {0:#,0}", this.Score),
               new Vector2(30, 570),
               Color.White);
        }

        /// <summary>
        /// Each tick, slides the held row first, then under the lock drops falling gems, removes
        /// faded ones and decides whether input may resume.
        /// </summary>
        public override void Tick(Single elapsed) {
            this.HandleMovement(elapsed);
            lock (this.LockObj) {
                BPMiniGame_JewelJam_Box box;
                // Gems matched before this tick count minus 150 ms have finished fading.
                Int32 removeBefore = Environment.TickCount - this.DisappearSpeed;
                Boolean allFinished = true;
                for (Int32 row = this.Boxes.Count - 1; row >= 0; row--) {
                    List<BPMiniGame_JewelJam_Box> line = this.Boxes[row];
                    for (Int32 col = line.Count - 1; col >= 0; col--) {
                        box = line[col];
                        if (box.MatchTime != -1) {
                            allFinished = false;
                        }
                        // A falling gem gains 3 pixels of speed per tick and stops at DestY. From
                        // Y -64 toward DestY 10, the speeds 3, 6, ... 21 land it on the seventh
                        // tick.
                        if (box.Y != box.DestY) {
                            allFinished = false;
                            box.YSpeed += 3;
                            box.Y += box.YSpeed;
                            if (box.Y > box.DestY) {
                                box.Y = box.DestY;
                                box.YSpeed = 0;
                            }
                        }
                        // Removes the faded gem, then moves the gem in the same column of each
                        // higher row down one row list and sets its new DestY, so it falls from
                        // where it is drawn.
                        if (box.MatchTime != -1 && box.MatchTime < removeBefore) {
                            // Remove this box and move everything in this line down one.
                            line.RemoveAt(col);
                            for (Int32 above = row - 1; above >= 0; above--) {
                                BPMiniGame_JewelJam_Box tempBox = this.Boxes[above][col];
                                this.Boxes[above].RemoveAt(col);
                                this.Boxes[above + 1].Insert(col, tempBox);
                                tempBox.DestY = 10 + ((above + 1) * BoxSize);
                            }
                            // Draw a new box in at the top.
                            BPMiniGame_JewelJam_Box newBox = new BPMiniGame_JewelJam_Box();
                            newBox.X = col * BoxSize;
                            newBox.Y = -BoxSize;
                            newBox.DestY = 10;
                            newBox.Colour = this.RandomRange(0, this.Colours.Count - 1);
                            this.Boxes[0].Insert(col, newBox);
                        }
                    }
                }
                // See if we're allowed to allow the user back in control again just yet.
                if (allFinished) {
                    // Once nothing is falling or fading, a board that is still locked gets one
                    // more match check. CheckForMatches unlocks it only if it finds nothing;
                    // otherwise the new matches fade and this repeats.
                    if (this.Locked) {
                        this.CheckForMatches();
                    }
                }
                else {
                    // Any gem still falling or fading keeps input locked.
                    this.Locked = true;
                }
            }
        }

        /// <summary>
        /// Slides the selected row by GetMovementX() * elapsed * 350 pixels and wraps gems across
        /// the 640-pixel width. It does nothing while Locked, and it sets Locked itself so the key
        /// handlers skip while it runs.
        /// </summary>
        private void HandleMovement(Single elapsed) {
            if (this.Locked)
                return;

            this.Movement = false;
            this.Locked = true;
            lock (this.LockObj) {
                Single moveAmount = (this.GetMovementX() * elapsed) * 350;
                if (moveAmount != 0) {
                    this.Movement = true;
                    if (this.SelectedRow == null)
                        return;

                    // The loop walks the way the row moves, so a gem that wraps to the other end
                    // is not visited again and the gems still to visit keep their indices.
                    for (Int32 n = 0; n < this.SelectedRow.Count; n++) {
                        Int32 i = moveAmount > 0 ? n : this.SelectedRow.Count - 1 - n;
                        BPMiniGame_JewelJam_Box box = this.SelectedRow[i];
                        box.X += moveAmount;
                        // A gem fully past the left edge moves to the end of the list at X + 640,
                        // and one at 639 or more moves to the front at X - 640. The list order
                        // therefore stays left to right, which KeyRelease (reading
                        // SelectedRow[0].X) and the render's X = i * 64 both rely on.
                        if (box.X <= -BoxSize) {
                            box.X = 640 + box.X;
                            this.SelectedRow.RemoveAt(i);
                            this.SelectedRow.Add(box);
                        }
                        else if (box.X >= 639) {
                            box.X -= 640;
                            this.SelectedRow.RemoveAt(i);
                            this.SelectedRow.Insert(0, box);
                        }
                    }
                }
            }
            this.Locked = false;
        }

        #endregion

        #region "Some of these boxes have matched"

        /// <summary>
        /// For each gem, starting at the bottom right, tests whether it is the left, middle or
        /// right of three same-coloured gems in its row, or the top, middle or bottom of three in
        /// its column. The first hit flood-fills its whole group through MatchBox, and gems already
        /// in a group return 0, so each group counts once. Score rises by 2 to the total matched:
        /// one run of three gives 8, and separate runs of three and four give 2^7 = 128.
        /// </summary>
        private void CheckForMatches() {
            this.Locked = true;
            Int32 matchBoost = 0;
            Boolean foundMatch = false;
            for (Int32 row = this.Boxes.Count - 1; row >= 0; row--) {
                List<BPMiniGame_JewelJam_Box> line = this.Boxes[row];
                for (Int32 col = line.Count - 1; col >= 0; col--) {
                    BPMiniGame_JewelJam_Box thisBox = line[col];
                    // Normalise its position for a moment.
                    thisBox.X = col * BoxSize;
                    // Check horizontal match of three or more.
                    if (col > 1 &&
                        line[col - 1].Colour == thisBox.Colour &&
                        line[col - 2].Colour == thisBox.Colour) {
                        foundMatch = true;
                        matchBoost += this.MatchBox(thisBox, row, col);
                    }
                    else if (col > 0 && col < 7 &&
                        line[col - 1].Colour == thisBox.Colour &&
                        line[col + 1].Colour == thisBox.Colour) {
                        foundMatch = true;
                        matchBoost += this.MatchBox(thisBox, row, col);
                    }
                    else if (col < 6 &&
                        line[col + 1].Colour == thisBox.Colour &&
                        line[col + 2].Colour == thisBox.Colour) {
                        foundMatch = true;
                        matchBoost += this.MatchBox(thisBox, row, col);
                    }
                    else if (row > 1 &&
                        this.Boxes[row - 1][col].Colour == thisBox.Colour &&
                        this.Boxes[row - 2][col].Colour == thisBox.Colour) {
                        foundMatch = true;
                        matchBoost += this.MatchBox(thisBox, row, col);
                    }
                    else if (row > 0 && row < 7 &&
                        this.Boxes[row - 1][col].Colour == thisBox.Colour &&
                        this.Boxes[row + 1][col].Colour == thisBox.Colour) {
                        foundMatch = true;
                        matchBoost += this.MatchBox(thisBox, row, col);
                    }
                    else if (row < 6 &&
                        this.Boxes[row + 1][col].Colour == thisBox.Colour &&
                        this.Boxes[row + 2][col].Colour == thisBox.Colour) {
                        foundMatch = true;
                        matchBoost += this.MatchBox(thisBox, row, col);
                    }
                }
            }
            if (matchBoost != 0) {
                this.Score += Convert.ToInt32(Math.Pow(2, matchBoost));
                BP.PlaySound("bounce");
            }

            // Locked stays true while matched gems fade, and Tick calls this again once they
            // settle.
            this.Locked = foundMatch;
        }

        /// <summary>
        /// Marks the gem matched with the current tick count and recursively claims every
        /// same-coloured, unmatched gem above, below, left and right. It returns how many gems it
        /// newly marked, or 0 if this gem was already marked. The group can reach past the run that
        /// started it, since any same-coloured gem touching the run is taken too.
        /// </summary>
        private Int32 MatchBox(BPMiniGame_JewelJam_Box box, Int32 row, Int32 col) {
            if (box.MatchTime == -1) {
                box.MatchTime = Environment.TickCount;
                // Another one in the marching band.
                Int32 totalMatch = 1;
                // Now we perform the check on all neighbouring boxes.
                if (row > 0 && this.Boxes[row - 1][col].Colour == box.Colour && (this.Boxes[row - 1][col].MatchTime == -1)) {
                    totalMatch += this.MatchBox(this.Boxes[row - 1][col], row - 1, col);
                }
                if (row < 7 && this.Boxes[row + 1][col].Colour == box.Colour && (this.Boxes[row + 1][col].MatchTime == -1)) {
                    totalMatch += this.MatchBox(this.Boxes[row + 1][col], row + 1, col);
                }
                if (col > 0 && this.Boxes[row][col - 1].Colour == box.Colour && (this.Boxes[row][col - 1].MatchTime == -1)) {
                    totalMatch += this.MatchBox(this.Boxes[row][col - 1], row, col - 1);
                }
                if (col < 9 && this.Boxes[row][col + 1].Colour == box.Colour && (this.Boxes[row][col + 1].MatchTime == -1)) {
                    totalMatch += this.MatchBox(this.Boxes[row][col + 1], row, col + 1);
                }
                return totalMatch;
            }
            else {
                return 0;
            }
        }

        #endregion

        #region "Boxes!!!!"

        /// <summary>
        /// One gem. X is a float so a row can slide by fractions of a pixel; Y falls toward DestY
        /// at YSpeed; Colour indexes Colours; MatchTime is -1 until the gem is matched and then
        /// holds the tick count when its fade began.
        /// </summary>
        private class BPMiniGame_JewelJam_Box {
            public Single X;
            public Int32 Y;
            public Int32 DestY;
            public Int32 YSpeed;
            public Int32 Colour;
            public Int32 MatchTime = -1;
        }

        #endregion
    }
}
