/*
 * Runs a true-or-false arithmetic quiz. AskQuestion writes a sentence that lists groups of animals
 * and states a total number of legs, which is either the real sum or four more. The player picks a
 * button with Left or Right and confirms with A. TrueClicked and FalseClicked score the answer,
 * move State out of WAITING and stamp LastStateChange, and Tick asks the next question half a
 * second later. The number of animal groups grows with Score, and after the sixth answer
 * UpdateProgress stamps SuccessTime, which hides the question and lets Tick call Success.
 */
namespace BPXNA {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using System;
    using System.Collections.Generic;

    public class BPMiniGame_IQTest : BPMiniGame {
        /// <summary>
        /// Only WAITING accepts an answer; CORRECT and WRONG last until Tick asks the next
        /// question, and they pick the feedback overlay MiniGameRender draws.
        /// </summary>
        private GameStates State;
        private String CurrentQuestion;
        /// <summary>
        /// True when the stated leg count equals the real sum, so the true button is the right
        /// choice.
        /// </summary>
        private Boolean CurrentAnswer;
        /// <summary>
        /// Correct answers minus wrong ones, clamped at zero by UpdateProgress; it sets how many
        /// animal groups the next question lists and is shown out of 6.
        /// </summary>
        private Int32 Score;
        /// <summary>
        /// Counts questions asked, not answers: the first question from InitGame makes it 1, so the
        /// answer given while it is 6 is the sixth and ends the game.
        /// </summary>
        private Int32 NumTries;
        /// <summary>
        /// Each wrong answer costs 100 in GetWeight.
        /// </summary>
        private Int32 NumWrong;
        private DateTime TimeStarted;
        private TimeSpan TimePassed;
        /// <summary>
        /// Tick count of the last answer, or -1 while waiting; Tick asks the next question once it
        /// is more than 500 ms old, and AskQuestion resets it so only one question follows each
        /// answer.
        /// </summary>
        private Int32 LastStateChange = -1;

        private Texture2D sfcBackground = BP.Game.Content.Load<Texture2D>("iqtest");
        private Texture2D sfcSelected = BP.Game.Content.Load<Texture2D>("selectedsymbolic");
        /// <summary>
        /// Tick count of the sixth answer, or -1 before it; once set, the question is hidden and
        /// Tick calls Success 250 ms later.
        /// </summary>
        private Int32 SuccessTime = -1;
        private List<String> FourLeggedAnimals = new List<String>();
        private List<String> TwoLeggedAnimals = new List<String>();
        /// <summary>
        /// Which button is highlighted: true at the left, false at the right; Left and Right both
        /// toggle it.
        /// </summary>
        private Boolean TrueSelected = true;

        #region "Construction, Init and game logic"

        public BPMiniGame_IQTest()
            : base() {
            this.GameTitle = "IQ Test";
            this.GameHelp = "How fast are you at basic mathematics? You need to decide whether what I say is true or false. Take your time - you get a point for a correct answer, but you lose a point when you get it wrong!";
            this.OnKeyPress += new KeyPressHandler(KeyPress);
        }

        /// <summary>
        /// Fills the two animal lists, which AskQuestion reshuffles and reads by index (the largest
        /// question reads four names from each), then asks the first question, making NumTries 1.
        /// </summary>
        protected override void InitGame() {
            this.FourLeggedAnimals.Add("dogs");
            this.FourLeggedAnimals.Add("cats");
            this.FourLeggedAnimals.Add("lions");
            this.FourLeggedAnimals.Add("bears");
            this.TwoLeggedAnimals.Add("chickens");
            this.TwoLeggedAnimals.Add("ducks");
            this.TwoLeggedAnimals.Add("birds");
            this.TwoLeggedAnimals.Add("penguins");
            this.AskQuestion();
        }

        private void AskQuestion() {
            // The question counts as a try as soon as it is asked, before any answer.
            this.NumTries++;
            // Generate the values used.
            Int32 s1, s2, s3, s4, s5, s6, s7, s8;
            // Create an empty string array
            String[] Animals = new String[0];
            // Shuffle four- and two-legged animal lists up.
            this.ShuffleList(FourLeggedAnimals);
            this.ShuffleList(TwoLeggedAnimals);
            Int32 legs = 0;
            // Score 0 to 5 picks 1, 2, 3, 4, 6 or 8 groups; each four-legged animal adds 4 legs
            // and each two-legged one adds 2. The groups use distinct indices of freshly shuffled
            // lists, so no name repeats. Any other Score matches no case, leaving Animals empty
            // and legs 0.
            switch (this.Score) {
                case 0:
                    // Add one random four-legged animal.
                    s1 = RandomRange(2, 4);
                    legs = (s1 * 4);
                    Animals = new String[1];
                    Animals[0] = s1 + " " + FourLeggedAnimals[0];
                    break;
                case 1:
                    // Add two random four-legged animals.
                    s1 = RandomRange(2, 4);
                    s2 = RandomRange(2, 4);
                    legs = (s1 * 4) + (s2 * 4);
                    Animals = new String[2];
                    Animals[0] = s1 + " " + FourLeggedAnimals[0];
                    Animals[1] = s2 + " " + FourLeggedAnimals[1];
                    break;
                case 2:
                    // Add two random four-legged animals, and one two-legged.
                    s1 = RandomRange(2, 4);
                    s2 = RandomRange(2, 4);
                    s3 = RandomRange(2, 4);
                    // For example, 3 dogs, 2 cats and 4 ducks give 3*4 + 2*4 + 4*2 = 28 legs.
                    legs = (s1 * 4) + (s2 * 4) + (s3 * 2);
                    Animals = new String[3];
                    Animals[0] = s1 + " " + FourLeggedAnimals[0];
                    Animals[1] = s2 + " " + FourLeggedAnimals[1];
                    Animals[2] = s3 + " " + TwoLeggedAnimals[0];
                    break;
                case 3:
                    // Add two four legged, and two two legged.
                    s1 = RandomRange(2, 4);
                    s2 = RandomRange(2, 4);
                    s3 = RandomRange(2, 4);
                    s4 = RandomRange(2, 4);
                    legs = (s1 * 4) + (s2 * 4) + (s3 * 2) + (s4 * 2);
                    Animals = new String[4];
                    Animals[0] = s1 + " " + FourLeggedAnimals[0];
                    Animals[1] = s2 + " " + FourLeggedAnimals[1];
                    Animals[2] = s3 + " " + TwoLeggedAnimals[0];
                    Animals[3] = s4 + " " + TwoLeggedAnimals[1];
                    break;
                case 4:
                    // Add three four legged and three two legged.
                    s1 = RandomRange(2, 4);
                    s2 = RandomRange(2, 4);
                    s3 = RandomRange(2, 4);
                    s4 = RandomRange(2, 4);
                    s5 = RandomRange(2, 4);
                    s6 = RandomRange(2, 4);
                    legs = (s1 * 4) + (s2 * 4) + (s3 * 4) + (s4 * 2) + (s5 * 2) + (s6 * 2);
                    Animals = new String[6];
                    Animals[0] = s1 + " " + FourLeggedAnimals[0];
                    Animals[1] = s2 + " " + FourLeggedAnimals[1];
                    Animals[2] = s3 + " " + FourLeggedAnimals[2];
                    Animals[3] = s4 + " " + TwoLeggedAnimals[0];
                    Animals[4] = s5 + " " + TwoLeggedAnimals[1];
                    Animals[5] = s6 + " " + TwoLeggedAnimals[2];
                    break;
                case 5:
                    // Add four four legged and four two legged.
                    s1 = RandomRange(2, 4);
                    s2 = RandomRange(2, 4);
                    s3 = RandomRange(2, 4);
                    s4 = RandomRange(2, 4);
                    s5 = RandomRange(2, 4);
                    s6 = RandomRange(2, 4);
                    s7 = RandomRange(2, 4);
                    s8 = RandomRange(2, 4);
                    legs = (s1 * 4) + (s2 * 4) + (s3 * 4) + (s4 * 4) + (s5 * 2) + (s6 * 2) + (s7 * 2) + (s8 * 2);
                    Animals = new String[8];
                    Animals[0] = s1 + " " + FourLeggedAnimals[0];
                    Animals[1] = s2 + " " + FourLeggedAnimals[1];
                    Animals[2] = s3 + " " + FourLeggedAnimals[2];
                    Animals[3] = s4 + " " + FourLeggedAnimals[3];
                    Animals[4] = s5 + " " + TwoLeggedAnimals[0];
                    Animals[5] = s6 + " " + TwoLeggedAnimals[1];
                    Animals[6] = s7 + " " + TwoLeggedAnimals[2];
                    Animals[7] = s8 + " " + TwoLeggedAnimals[3];
                    break;
            }
            // Shuffles the finished phrases so the four-legged groups are not always listed first;
            // legs is a plain sum, so the order does not change it.
            ShuffleList(ref Animals);
            String listString = String.Join(", ", Animals);
            // Turns the last ", " into " and": "3 dogs, 2 cats, 4 ducks" is cut at the comma
            // before " 4 ducks" and becomes "3 dogs, 2 cats and 4 ducks". A single group has no
            // comma and is left as it is.
            Int32 lastComma = listString.LastIndexOf(",");
            if (lastComma != -1) {
                listString = listString.Substring(0, lastComma) + " and" + listString.Substring(lastComma + 1);
            }
            // A coin flip decides between the real total and a total exactly 4 higher, and
            // CurrentAnswer records which one was used.
            if (RandomRange(0, 1) == 0) {
                this.CurrentAnswer = true;
                this.CurrentQuestion = listString + " have " + legs + " legs.";
            }
            else {
                this.CurrentAnswer = false;
                this.CurrentQuestion = listString + " have " + (legs + 4) + " legs.";
            }
            // Breaks the sentence into lines no wider than 490 pixels in fntLarge, the font
            // MiniGameRender draws it in.
            this.CurrentQuestion = BPMiniGame.WordWrap(this.CurrentQuestion, BP.fntLarge, 490);

            // Returning to WAITING reopens input; clearing LastStateChange stops Tick from asking
            // again.
            this.State = GameStates.WAITING;
            this.LastStateChange = -1;
        }

        /// <summary>
        /// The "false" answer is right when CurrentAnswer is false. The WAITING guard ignores
        /// presses while a result is shown, so one question cannot be scored twice.
        /// </summary>
        private void FalseClicked() {
            if (this.State != GameStates.WAITING)
                return;

            if (!this.CurrentAnswer) {
                this.Score++;
                this.State = GameStates.CORRECT;
                this.LastStateChange = Environment.TickCount;
                BP.PlaySound("correct");
            }
            else {
                this.Score--;
                this.NumWrong++;
                this.State = GameStates.WRONG;
                this.LastStateChange = Environment.TickCount;
                BP.PlaySound("wrong3");
            }
            this.UpdateProgress();
        }

        /// <summary>
        /// Mirror of FalseClicked for the true button: a right answer adds a point, and a wrong one
        /// removes a point and counts a mistake.
        /// </summary>
        private void TrueClicked() {
            if (this.State != GameStates.WAITING)
                return;

            if (this.CurrentAnswer) {
                this.Score++;
                this.State = GameStates.CORRECT;
                this.LastStateChange = Environment.TickCount;
                BP.PlaySound("correct");
            }
            else {
                this.Score--;
                this.NumWrong++;
                this.State = GameStates.WRONG;
                this.LastStateChange = Environment.TickCount;
                BP.PlaySound("wrong3");
            }
            this.UpdateProgress();
        }

        /// <summary>
        /// Runs after every answer. Because of the clamp, a wrong answer at Score 0 leaves it at 0,
        /// so a question never has fewer than one group. The -1 check stamps the end time only
        /// once, on the answer given while NumTries is 6.
        /// </summary>
        private void UpdateProgress() {
            if (this.Score < 0)
                this.Score = 0;
            if (this.NumTries >= 6 && this.SuccessTime == -1) {
                this.SuccessTime = Environment.TickCount;
            }
        }

        public override void Start() {
            this.TimeStarted = DateTime.Now;
        }

        /// <summary>
        /// 500, minus 100 per wrong answer, minus the seconds since Start rounded to a whole
        /// number, passed through MinMax. Two mistakes in 40 seconds give 500 - 200 - 40 = 260.
        /// </summary>
        public override Int32 GetWeight() {
            this.TimePassed = DateTime.Now.Subtract(this.TimeStarted);
            return BPMiniGame.MinMax(500 - (this.NumWrong * 100) - Convert.ToInt32(this.TimePassed.TotalSeconds));
        }

        #endregion

        #region "Rendering"

        public override void MiniGameRender(GameTime gameTime) {
            this.sfcGameWindow.Draw(this.sfcBackground, Vector2.Zero, Color.White);
            // Once the sixth answer is in, only the buttons and the score are drawn until Success.
            if (this.SuccessTime == -1) {
                this.sfcGameWindow.DrawString(
                    BP.fntLarge,
                    this.CurrentQuestion,
                    new Vector2(73, 75),
                    Color.White);
            }
            // The highlight frame sits over the true button at x 40 or over the false button at x
            // 307.
            if (this.TrueSelected) {
                this.sfcGameWindow.Draw(
                    this.sfcSelected,
                    new Vector2(40, 425),
                    Color.White);
            }
            else {
                this.sfcGameWindow.Draw(
                    this.sfcSelected,
                    new Vector2(307, 425),
                    Color.White);
            }
            this.sfcGameWindow.DrawString(
                BP.fntNormal,
                String.Format("Score: {0}/{1}", this.Score, 6),
                new Vector2(237, 551),
                Color.White);
            // The CORRECT or WRONG overlay stays up for the 500 ms before Tick returns the game to
            // WAITING.
            switch (this.State) {
                case GameStates.CORRECT:
                    RenderCorrect();
                    break;
                case GameStates.WRONG:
                    RenderWrong();
                    break;
            }
        }

        #endregion

        #region "Update and user input"

        public override void Tick(Single elapsed) {
            // Calls Success once more than 250 ms have passed since the final answer.
            if (this.SuccessTime != -1 && this.SuccessTime + 250 < Environment.TickCount) {
                this.Success();
            }
            // Half a second after an answer, the next question replaces the feedback; AskQuestion
            // resets LastStateChange, so this fires once per answer.
            if (LastStateChange != -1 && LastStateChange + 500 < Environment.TickCount) {
                this.AskQuestion();
            }
        }

        /// <summary>
        /// Once the game has been finished for 750 ms, any key calls Success. Before that, Left and
        /// Right toggle the highlighted button, A answers with it, and other keys do nothing.
        /// </summary>
        private void KeyPress(Keys key) {
            if (this.SuccessTime != -1 && this.SuccessTime + 750 < Environment.TickCount) {
                this.Success();
            }
            else {
                switch (key) {
                    case Keys.Left:
                    case Keys.Right:
                        this.TrueSelected = !this.TrueSelected;
                        break;
                    case Keys.A:
                        if (this.TrueSelected) {
                            this.TrueClicked();
                        }
                        else {
                            this.FalseClicked();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// WAITING accepts answers; CORRECT and WRONG are the feedback states that follow each
        /// answer.
        /// </summary>
        private enum GameStates {
            WAITING = 0,
            CORRECT = 1,
            WRONG = 2
        }

        #endregion
    }
}
