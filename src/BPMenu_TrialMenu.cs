/*
 * Shows a static trial-mode screen and waits for input. B plays a sound and returns to the
 * previous menu, and X opens the marketplace through BP. Each tick checks Guide.IsTrialMode, so
 * the screen closes itself once the game is no longer a trial. Key handling is hooked to
 * OnKeyPress in the constructor, and InitGame and Start do nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace BPXNA
{
    public class BPMenu_TrialMenu : BPMiniGame
    {
        Texture2D sfcBackground = BP.Game.Content.Load<Texture2D>("trialmode");

        public BPMenu_TrialMenu()
        {
            OnKeyPress += new BPMiniGame.KeyPressHandler(KeyPress);
        }

        protected override void InitGame()
        {
        }

        public override void Start()
        {
        }

        public override int GetWeight()
        {
            return -1;
        }

        public override void MiniGameRender(GameTime gameTime)
        {
            sfcGameWindow.Draw(sfcBackground, Vector2.Zero, Color.White);
        }

        public override void Tick(float elapsed)
        {
            if (!Guide.IsTrialMode)
            {
                GoBack();
            }
        }

        private void KeyPress(Keys key)
        {
            switch (key)
            {
                case Keys.B:
                    {
                        BP.PlaySound("button_switch_deep");
                        GoBack();
                        break;
                    }
                case Keys.X:
                    {
                        // Any exception from opening the marketplace is discarded, so the press
                        // simply has no further effect and the menu stays open.
                        try
                        {
                            BP.ShowMarketplace();
                        }
                        catch
                        {
                        }
                        break;
                    }
            }
        }

        private static void GoBack()
        {
            BP.Game.MenuGoBack();
        }
    }
}
