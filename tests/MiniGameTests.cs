/*
 * Plays each minigame in a window of its own, sending keys straight to that window and stepping it
 * frame by frame until an expected condition holds. Play.Get reads the minigame's members by name.
 * The helpers copy each board into plain arrays so the tests can work out the right result
 * themselves: grids for Jewel Flip and Jewel Jam, columns and a queue for Marble Drop, card cells
 * for Odd One Out, and the piece order for Shuffle Puzzler, which a breadth-first search then
 * solves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BPXNA.Tests
{
    /// <summary>
    /// In the Game collection, so these tests share one BP with BPTests and run one at a time; the
    /// fonts and content used here come from that BP.
    /// </summary>
    [Collection("Game")]
    public class MiniGameTests
    {
        [Fact]
        public void IQTestGivesAPointForEachOfSixRightAnswersThenTheResult()
        {
            BPWindow window = Play.Start(typeof(BPMiniGame_IQTest));
            BPMiniGame game = window.Game;

            for(int question = 0; question < 6; question++)
            {
                // If the selected choice differs from the right answer, Right switches the
                // selection, so the A that follows always answers correctly.
                if(Play.Get<bool>(game, "CurrentAnswer") != Play.Get<bool>(game, "TrueSelected"))
                    Play.Press(window, Keys.Right);

                Play.Press(window, Keys.A);

                // The sixth answer is not waited on, so the sixth question is still the current
                // one when its wrapping is checked.
                if(question < 5)
                    Play.Until(window, () => Play.Get<int>(game, "LastStateChange") == -1);
            }

            // The last question lists eight groups of animals, wrapped to 490 pixels.
            string question6 = Play.Get<string>(game, "CurrentQuestion");
            Assert.Contains("\n", question6);
            Assert.All(question6.Split('\n'), line => Assert.True(BP.fntLarge.MeasureString(line).X <= 490));

            // Six right answers are expected to give a weight between 400 and 500.
            Play.Until(window, () => game.MiniGameState == BPMiniGameStates.FINISHED);
            Assert.Equal(6, Play.Get<int>(game, "Score"));
            Assert.InRange(game.Weight, 400, 500);
        }

        [Fact]
        public void IQTestTakesAPointForAWrongAnswerButNeverBelowZero()
        {
            BPWindow window = Play.Start(typeof(BPMiniGame_IQTest));
            BPMiniGame game = window.Game;

            // If the answer is true, Left moves the selection away from it, so A always answers
            // wrongly; the score stays at 0, not -1, and one wrong answer is counted.
            if(Play.Get<bool>(game, "CurrentAnswer"))
                Play.Press(window, Keys.Left);

            Play.Press(window, Keys.A);
            Assert.Equal(0, Play.Get<int>(game, "Score"));
            Assert.Equal(1, Play.Get<int>(game, "NumWrong"));
        }

        static int[,] JewelFlipGrid(BPMiniGame game)
        {
            // The gems form one flat list of 8 per column, so index i is column i / 8, row i % 8;
            // gem 17, for example, is column 2, row 1.
            IList gems = Play.List(game, "Gems");
            int[,] grid = new int[9, 8];

            for(int i = 0; i < gems.Count; i++)
                grid[i / 8, i % 8] = Play.Get<int>(gems[i], "GemType");

            return grid;
        }

        /// <summary>
        /// Whether the jewel at (column, row) ends beside its own kind once swapped with its
        /// neighbour one step away, or that neighbour does.
        /// </summary>
        static bool JewelFlipMatches(int[,] grid, int column, int row, Point step)
        {
            // The check looks at the four sides of each of the two swapped cells, within the 9 by
            // 8 board. It skips the other cell of the pair, so the two swapped jewels are never
            // compared with each other.
            Point[] pair = { new Point(column, row), new Point(column + step.X, row + step.Y) };
            int[,] swapped = JewelFlipSwap(grid, pair[0], pair[1]);

            foreach(Point cell in pair)
                foreach(Point next in new[] { new Point(-1, 0), new Point(1, 0), new Point(0, -1), new Point(0, 1) }.Select(side => cell + side))
                {
                    if(next.X >= 0 && next.X < 9 && next.Y >= 0 && next.Y < 8 && !pair.Contains(next) && swapped[next.X, next.Y] == swapped[cell.X, cell.Y])
                        return true;
                }

            return false;
        }

        static int[,] JewelFlipSwap(int[,] grid, Point first, Point second)
        {
            // The grid is cloned, so the caller's grid stays as it was; this lets the search below
            // try two swaps in a row on copies.
            int[,] swapped = (int[,])grid.Clone();
            swapped[first.X, first.Y] = grid[second.X, second.Y];
            swapped[second.X, second.Y] = grid[first.X, first.Y];
            return swapped;
        }

        [Fact]
        public void JewelFlipSwapsOnlyWhereAJewelEndsBesideItsKindAndXScoresTheGroups()
        {
            BPWindow window = Play.Start(typeof(BPMiniGame_JewelFlip));
            BPMiniGame game = window.Game;
            int[,] grid = JewelFlipGrid(game);
            int cursor = 0;

            foreach(bool matches in new[] { false, true })
            {
                // Cells are numbered row by row, 9 to a row: c % 9 is the column and c / 9 the
                // row, so c = 10 is column 1, row 1. Requiring c % 9 < 8 keeps a right-hand
                // neighbour on the board. The first pass picks a swap that must be refused and
                // leave the grid unchanged; the second picks one that must be made.
                int cell = Enumerable.Range(0, 72).First(c => c % 9 < 8 && JewelFlipMatches(grid, c % 9, c / 9, new Point(1, 0)) == matches);
                Play.MoveCursor(window, cursor, cell, 9);
                // A selects the jewel, Right moves to its neighbour, and A swaps; the cursor is
                // left one cell to the right.
                Play.Press(window, Keys.A, Keys.Right, Keys.A);
                cursor = cell + 1;

                if(matches)
                {
                    grid = JewelFlipSwap(grid, new Point(cell % 9, cell / 9), new Point(cell % 9 + 1, cell / 9));
                }

                Assert.Equal(grid, JewelFlipGrid(game));
                // The selection is cleared after a refused swap as well as after a made one.
                Assert.Null(Play.Get<object>(game, "SelectedGem"));
            }

            Play.Press(window, Keys.X);
            Play.Until(window, () => game.MiniGameState == BPMiniGameStates.FINISHED, 30);
            Assert.True(Play.Get<int>(game, "TotalScore") >= 72);
            Assert.True(game.Weight > 0);
        }

        [Fact]
        public void JewelFlipSwapsAJewelStillSlidingIntoItsCellAndBothComeToRestOnTheGrid()
        {
            BPWindow window;
            int[,] grid;
            int cell;

            // A swap with the right-hand neighbour, after which the jewel that slides into that
            // cell may be swapped with the one below it.
            do
            {
                window = Play.Start(typeof(BPMiniGame_JewelFlip));
                grid = JewelFlipGrid(window.Game);
                int[,] first = grid;
                // Only cells 0 to 62 are tried, so the row is at most 6 and a row below is left
                // for the Down swap. FirstOrDefault gives -1 when the board has no such pair, and
                // then a new game is started.
                cell = Enumerable.Range(0, 63).FirstOrDefault(c => c % 9 < 8 && JewelFlipMatches(first, c % 9, c / 9, new Point(1, 0))
                    && JewelFlipMatches(JewelFlipSwap(first, new Point(c % 9, c / 9), new Point(c % 9 + 1, c / 9)), c % 9 + 1, c / 9, new Point(0, 1)), -1);
            }
            while(cell == -1);

            BPMiniGame game = window.Game;
            Point left = new Point(cell % 9, cell / 9);
            Point right = new Point(left.X + 1, left.Y);
            Play.MoveCursor(window, 0, cell, 9);
            Play.Press(window, Keys.A, Keys.Right, Keys.A);
            // The gems are numbered column by column, 8 to a column, so this is the gem that has
            // just moved into the right-hand cell.
            object sliding = Play.List(game, "Gems")[right.X * 8 + right.Y];

            for(int frame = 0; frame < 4; frame++)
                window.Update(Play.Frame);

            // After four frames the gem has not yet reached its destination, so the second swap
            // starts while it is still moving.
            Assert.NotEqual(Play.Get<int>(sliding, "DestX"), Play.Get<int>(sliding, "X"));
            // A, Down, A swaps the right-hand cell with the cell below it.
            Play.Press(window, Keys.A, Keys.Down, Keys.A);

            for(int frame = 0; frame < 60; frame++)
                window.Update(Play.Frame);

            // The expected grid applies both swaps in the order they were made.
            grid = JewelFlipSwap(JewelFlipSwap(grid, left, right), right, new Point(right.X, right.Y + 1));
            Assert.Equal(grid, JewelFlipGrid(game));
            IList gems = Play.List(game, "Gems");

            for(int i = 0; i < gems.Count; i++)
            {
                // At rest, each gem sits at 9 pixels plus 70 per cell, on both axes.
                Assert.Equal(9 + i / 8 * 70, Play.Get<int>(gems[i], "X"));
                Assert.Equal(9 + i % 8 * 70, Play.Get<int>(gems[i], "Y"));
            }
        }

        static int[,] JewelJamGrid(BPMiniGame game)
        {
            // Boxes holds 8 rows of 10; the copy is indexed [row, column].
            IList rows = Play.List(game, "Boxes");
            int[,] grid = new int[8, 10];

            for(int row = 0; row < 8; row++)
                for(int column = 0; column < 10; column++)
                    grid[row, column] = Play.Get<int>(((IList)rows[row])[column], "Colour");

            return grid;
        }

        static bool JewelJamHasRun(int[,] grid)
        {
            // A run is three equal colours across or down; the check goes no further than the last
            // column and row, with no wraparound.
            for(int row = 0; row < 8; row++)
                for(int column = 0; column < 10; column++)
                    if(column < 8 && grid[row, column] == grid[row, column + 1] && grid[row, column] == grid[row, column + 2]
                        || row < 6 && grid[row, column] == grid[row + 1, column] && grid[row, column] == grid[row + 2, column])
                        return true;

            return false;
        }

        [Fact]
        public void JewelJamSlidesTheHeldRowToScoreRunsAndEndsAfterTwoMinutesUnlessMarathon()
        {
            BPWindow timed = Play.Start(typeof(BPMiniGame_JewelJam));
            // The marathon window is built directly, with its own player; it gets no keys and is
            // only stepped alongside the timed game.
            BPWindow marathon = new BPWindow(WindowTypes.MINIGAME, typeof(BPMiniGame_JewelJam), new BPPlayer(), Vector3.Zero);
            marathon.Game.SetMarathon();
            marathon.Game.Start();
            BPMiniGame game = timed.Game;

            // The gems fall in and any runs clear before the player takes control.
            timed.Update(Play.Frame);
            Play.Until(timed, () => !Play.Get<bool>(game, "Locked"));
            int[,] grid = JewelJamGrid(game);
            // p picks row p / 10 and a shift of p % 10 to the right, with wraparound: with a shift
            // of 3, column 8 moves to column 1. The first row and shift that would make a run is
            // chosen.
            int pick = Enumerable.Range(0, 80).First(p =>
            {
                int[,] slid = (int[,])grid.Clone();

                for(int column = 0; column < 10; column++)
                    slid[p / 10, (column + p % 10) % 10] = grid[p / 10, column];

                return JewelJamHasRun(slid);
            });

            // The cursor moves from cell 40 to the start of the chosen row, on a board 10 cells
            // wide.
            Play.MoveCursor(timed, 40, pick / 10 * 10, 10);
            Assert.Equal(pick / 10, Play.Get<int>(game, "SelectedRowNum"));

            // The row slides while Right is held, and the player lets go once the gem that is to
            // lead the row has come round to its left edge.
            IList row = (IList)Play.List(game, "Boxes")[pick / 10];
            // After a shift to the right, the gem that was in column (10 - shift) % 10 is the one
            // now in column 0: with a shift of 3, column 7 lands on (7 + 3) % 10 = 0.
            object lead = row[(10 - pick % 10) % 10];
            game.SendKeyPress(Keys.Right);
            // The key is sent straight to the game and not released, so Right stays held from
            // frame to frame until that gem leads the row list.
            Play.Until(timed, () => row[0] == lead);

            // The gem that has just wrapped round to the front stays 64 pixels before the next.
            for(int column = 1; column < 10; column++)
                Assert.InRange(Play.Get<float>(row[column], "X") - Play.Get<float>(row[0], "X"), column * 64 - 0.5f, column * 64 + 0.5f);

            // Letting go of Right checks the slid row for runs.
            game.SendKeyRelease(Keys.Right);
            Assert.True(Play.Get<int>(game, "Score") >= 7);

            // Both windows are stepped together until the timed game ends, within a limit of 130;
            // the marathon game must still be playing.
            Play.Until(timed, () =>
            {
                marathon.Update(Play.Frame);
                return game.MiniGameState == BPMiniGameStates.FINISHED;
            }, 130);
            Assert.Equal(BPMiniGameStates.PLAYING, marathon.Game.MiniGameState);
        }

        [Fact]
        public void JewelJamScoresTheWholeGroupUpToTheLastColumn()
        {
            BPWindow window = Play.Start(typeof(BPMiniGame_JewelJam));
            BPMiniGame game = window.Game;
            window.Update(Play.Frame);
            Play.Until(window, () => !Play.Get<bool>(game, "Locked"));
            // Colours are (row + 2 * column) % 7, so side-by-side neighbours differ by 2 and
            // neighbours above and below by 1, modulo 7, and never match. Colour 7 lies outside 0
            // to 6, so the four cells given it match only each other.
            IList rows = Play.List(game, "Boxes");

            // No two gems side by side match, but for a run of three down column 7 whose last gem
            // has one of its kind beside it in column 8.
            for(int row = 0; row < 8; row++)
                for(int column = 0; column < 10; column++)
                    Play.Set(((IList)rows[row])[column], "Colour", column == 7 && row >= 5 || column == 8 && row == 7 ? 7 : (row + 2 * column) % 7);

            int score = Play.Get<int>(game, "Score");
            // Letting go of Right checks the rows for matches, and costs a point.
            Play.Press(window, Keys.Right);
            // The group of four is expected to add 16, less the point for letting go.
            Assert.Equal(score + 16 - 1, Play.Get<int>(game, "Score"));
        }

        static List<int>[] MarbleDropFrame(BPMiniGame game)
        {
            // The four columns, each listing the marble types it wants in the order they fill.
            return new[] { "OriginalFirstCol", "OriginalSecondCol", "OriginalThirdCol", "OriginalFourthCol" }.Select(name => Play.Get<List<int>>(game, name)).ToArray();
        }

        /// <summary>
        /// Finds a column for each queued marble, in order, so that every column fills as the
        /// frame shows it.
        /// </summary>
        static bool MarbleDropPlan(List<int>[] frame, int[] queue, int[] filled, List<int> plan)
        {
            if(plan.Count == queue.Length)
                return true;

            for(int column = 0; column < 4; column++)
            {
                // A column takes the next queued marble only if it is not full, with a depth of 4,
                // and its next slot wants that type; otherwise the next column is tried.
                if(filled[column] < 4 && frame[column][filled[column]] == queue[plan.Count])
                {
                    filled[column]++;
                    plan.Add(column);

                    if(MarbleDropPlan(frame, queue, filled, plan))
                        return true;

                    // Undoes the placement, so the search can try the next column for the same
                    // marble.
                    filled[column]--;
                    plan.RemoveAt(plan.Count - 1);
                }
            }

            return false;
        }

        [Fact]
        public void MarbleDropSucceedsOnceTheFrameFillsAsShown()
        {
            BPWindow window = Play.Start(typeof(BPMiniGame_MarbleDrop));
            BPMiniGame game = window.Game;
            // The marble types in the order they will be dropped.
            int[] queue = Play.List(game, "MarbleOrder").Cast<object>().Select(marble => Play.Get<int>(marble, "Type")).ToArray();
            List<int> plan = new List<int>();
            Assert.True(MarbleDropPlan(MarbleDropFrame(game), queue, new int[4], plan));
            int aim = 0;

            foreach(int column in plan)
            {
                // The aim moves along a single row of four columns, starting from where the last
                // marble was dropped.
                Play.MoveCursor(window, aim, column, 4);
                Play.Press(window, Keys.A);
                aim = column;
            }

            Play.Until(window, () => game.MiniGameState == BPMiniGameStates.FINISHED);
            // 530 less 3 a second is clamped to 500 in the first ten seconds.
            Assert.Equal(500, game.Weight);
        }

        [Fact]
        public void MarbleDropFailsAtTheFirstWrongMarbleAndEndsOnlyOnce()
        {
            BPWindow window;
            int wrong;

            do
            {
                window = Play.Start(typeof(BPMiniGame_MarbleDrop));
                int first = Play.Get<int>(Play.List(window.Game, "MarbleOrder")[0], "Type");
                // Finds a column whose bottom slot wants a type other than the first marble's; if
                // none exists, a new game is started.
                wrong = Array.FindIndex(MarbleDropFrame(window.Game), column => column[0] != first);
            }
            while(wrong == -1);

            Play.MoveCursor(window, 0, wrong, 4);
            Play.Press(window, Keys.A);
            Play.Until(window, () => window.Game.MiniGameState == BPMiniGameStates.FINISHED);
            Assert.Equal(0, window.Game.Weight);

            // Success after Failure is ignored, so the weight stays 0.
            window.Game.Success();
            Assert.Equal(0, window.Game.Weight);
        }

        /// <summary>
        /// The card type in each cell that holds one.
        /// </summary>
        static Dictionary<int, int> OddOneOutCards(BPMiniGame game)
        {
            // The cards sit 23 pixels in on a 66-pixel pitch, 9 to a row: X = 155, Y = 89 is
            // column 2, row 1, which is cell 11.
            return Play.List(game, "Items").Cast<object>().ToDictionary(item => (Play.Get<int>(item, "Y") - 23) / 66 * 9 + (Play.Get<int>(item, "X") - 23) / 66, item => Play.Get<int>(item, "CardType"));
        }

        /// <summary>
        /// Picks the odd card, or another, with the keys as BP hands them on.
        /// </summary>
        internal static void OddOneOutPick(BPMiniGame game, Action<Keys> press, bool odd)
        {
            // The card of type 0 is the odd one. The keys go through the press delegate, so the
            // same pick works through BP.KeyPress or straight to the window.
            Play.MoveCursor(press, Play.Get<int>(game, "Selected"), OddOneOutCards(game).First(card => (card.Value == 0) == odd).Key, 9);
            press(Keys.A);
        }

        [Fact]
        public void OddOneOutSucceedsAtLevelNine()
        {
            BPWindow window = Play.Start(typeof(BPMiniGame_OddOneOut));
            BPMiniGame game = window.Game;

            // Each right pick raises the level by one; the eighth is expected to end the game with
            // a weight of 500.
            for(int level = 1; level <= 8; level++)
            {
                Assert.Equal(level, Play.Get<int>(game, "Level"));
                OddOneOutPick(game, key => Play.Press(window, key), true);
                Play.Until(window, () => Play.Get<int>(game, "LastStateChange") == -1);
            }

            Assert.Equal(BPMiniGameStates.FINISHED, game.MiniGameState);
            Assert.Equal(500, game.Weight);
        }

        [Fact]
        public void OddOneOutIgnoresAnEmptyCellAndFailsAtLevelZero()
        {
            BPWindow window = Play.Start(typeof(BPMiniGame_OddOneOut));
            BPMiniGame game = window.Game;
            int empty = Enumerable.Range(0, 72).First(cell => !OddOneOutCards(game).ContainsKey(cell));

            Play.MoveCursor(window, Play.Get<int>(game, "Selected"), empty, 9);
            Play.Press(window, Keys.A);
            // A on a cell with no card starts no state change.
            Assert.Equal(-1, Play.Get<int>(game, "LastStateChange"));

            OddOneOutPick(game, key => Play.Press(window, key), false);
            Play.Until(window, () => Play.Get<int>(game, "LastStateChange") == -1);
            // A wrong pick at level 1 drops the level to 0, and the game ends in failure.
            Assert.Equal(0, Play.Get<int>(game, "Level"));
            Assert.Equal(BPMiniGameStates.FINISHED, game.MiniGameState);
            Assert.Equal(0, game.Weight);
        }

        static int[] ShufflePuzzlerCells(BPMiniGame game)
        {
            // cells[actual position] = proper position, so the solved puzzle reads 0 to 8 in
            // order, with piece 8 as the gap.
            int[] cells = new int[9];

            foreach(object item in Play.List(game, "Items"))
                cells[Play.Get<int>(item, "ActualPosition")] = Play.Get<int>(item, "ProperPosition");

            return cells;
        }

        /// <summary>
        /// The shortest list of cells to slide into the gap (piece 8) to solve the puzzle.
        /// </summary>
        static List<int> ShufflePuzzlerSolve(int[] start)
        {
            string goal = "012345678";
            // A breadth-first search over 9-character layouts: from maps each layout to the layout
            // it came from and the cell slid into the gap, and the start is marked with null.
            Dictionary<string, (string, int)> from = new Dictionary<string, (string, int)> { [string.Concat(start)] = (null, -1) };
            Queue<string> queue = new Queue<string>(from.Keys);

            while(!from.ContainsKey(goal))
            {
                string state = queue.Dequeue();
                int gap = state.IndexOf('8');

                // The gap moves up or down by 3, and left or right only within its row: with the
                // gap at 3, the cells tried are 0, 6 and 4.
                foreach(int cell in new[] { gap - 3, gap + 3, gap % 3 > 0 ? gap - 1 : -1, gap % 3 < 2 ? gap + 1 : -1 })
                {
                    if(cell < 0 || cell > 8)
                        continue;

                    char[] next = state.ToCharArray();
                    next[gap] = next[cell];
                    next[cell] = '8';

                    // TryAdd fails for a layout already reached, so each layout is queued once,
                    // and the first path found is a shortest one.
                    if(from.TryAdd(new string(next), (state, cell)))
                        queue.Enqueue(new string(next));
                }
            }

            List<int> moves = new List<int>();

            // The path is followed back from the goal to the start, and each move is inserted at
            // the front, so the moves come out in the order they are played.
            for(string state = goal; from[state].Item1 != null; state = from[state].Item1)
                moves.Insert(0, from[state].Item2);

            return moves;
        }

        [Fact]
        public void ShufflePuzzlerSucceedsOnceThePictureIsSolved()
        {
            BPWindow window = Play.Start(typeof(BPMiniGame_ShufflePuzzler));
            BPMiniGame game = window.Game;
            int selected = 0;

            foreach(int cell in ShufflePuzzlerSolve(ShufflePuzzlerCells(game)))
            {
                // The cursor moves on a 3-wide board to the cell to slide into the gap, and A
                // moves that piece.
                Play.MoveCursor(window, selected, cell, 3);
                Play.Press(window, Keys.A);
                selected = cell;
            }

            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 }, ShufflePuzzlerCells(game));
            Play.Until(window, () => game.MiniGameState == BPMiniGameStates.FINISHED);
            Assert.True(game.Weight > 0);
        }

        static Color Pixel(Texture2D texture, int x, int y)
        {
            Color[] pixel = new Color[1];
            // Copies a single texel, the one at (x, y), from mip level 0.
            texture.GetData(0, new Rectangle(x, y, 1, 1), pixel, 0, 1);
            return pixel[0];
        }

        [Fact]
        public void ShufflePuzzlerShowsThePictureWhileXIsHeldAndRightControlGivesUp()
        {
            BPWindow window = Play.Start(typeof(BPMiniGame_ShufflePuzzler));
            BPMiniGame game = window.Game;
            int gap = Array.IndexOf(ShufflePuzzlerCells(game), 8);
            // The middle of the gap, in the framed window, which adds 10 pixels on each side.
            int x = 10 + 13 + gap % 3 * 204 + 102;
            // With the gap at 4, this gives x = 10 + 13 + 204 + 102 = 329 and y = 10 + 14 + 204 +
            // 102 = 330.
            int y = 10 + 14 + gap / 3 * 204 + 102;
            Color picture = Pixel(BP.Game.Content.Load<Texture2D>("frog"), 0, 0);

            game.SendKeyPress(Keys.X);
            // One update renders the window again, so the held X shows in its texture.
            window.Update(Play.Frame);
            Assert.Equal(picture, Pixel(window.Sfc, x, y));

            game.SendKeyRelease(Keys.X);
            window.Update(Play.Frame);
            Assert.NotEqual(picture, Pixel(window.Sfc, x, y));

            // RightControl gives up the puzzle, which ends it with a weight of 0.
            Play.Press(window, Keys.RightControl);
            Assert.Equal(BPMiniGameStates.FINISHED, game.MiniGameState);
            Assert.Equal(0, game.Weight);
        }
    }
}
