using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace BPXNA
{
    /// <summary>
    /// The game: a stack of windows, each showing a minigame, with the top one taking the keys.
    /// The main menu shows a minigame in INTRO; the trial menu opens over it in trial mode.
    /// </summary>
    public class BP : Microsoft.Xna.Framework.Game
    {
        public class MiniGameEntry
        {
            public Type ClassType;

            public MiniGameEntry(Type classtype)
            {
                ClassType = classtype;
            }
        }

        public static BP Game;
        public static SpriteBatch Sprites;
        public static SpriteFont fntNormal;
        public static SpriteFont fntLarge;
        public static Texture2D sfcSelected64;
        public static Texture2D sfcWhite;

        static readonly Vector3 Centre = new Vector3(640f, 360f, 0f);
        /// <summary>
        /// A window this far to the side of the centre is off the 1280-pixel screen.
        /// </summary>
        const float OffSide = 1040f;
        static readonly Vector3 OffBottom = new Vector3(640f, 1100f, 0f);
        static readonly Vector3 OffTop = new Vector3(640f, -400f, 0f);

        public List<MiniGameEntry> MiniGames = new List<MiniGameEntry>();
        public PlayStates PlayState;
        /// <summary>
        /// Drawn in order, so the last window that is not Garbage is the top one.
        /// </summary>
        public List<BPWindow> Windows = new List<BPWindow>();
        BPPlayer Player = new BPPlayer();
        KeyboardState LastKeys;
        string CurrentSong;

        public BP()
        {
            Game = this;
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
            // Each Update renders every window, so the catch-up Updates of a fixed step would leave
            // a slow machine almost no Draws.
            IsFixedTimeStep = false;

            MiniGames.Add(new MiniGameEntry(typeof(BPMiniGame_IQTest)));
            MiniGames.Add(new MiniGameEntry(typeof(BPMiniGame_JewelFlip)));
            MiniGames.Add(new MiniGameEntry(typeof(BPMiniGame_JewelJam)));
            MiniGames.Add(new MiniGameEntry(typeof(BPMiniGame_MarbleDrop)));
            MiniGames.Add(new MiniGameEntry(typeof(BPMiniGame_OddOneOut)));
            MiniGames.Add(new MiniGameEntry(typeof(BPMiniGame_ShufflePuzzler)));
        }

        public static void Main()
        {
            using(BP game = new BP())
                game.Run();
        }

        protected override void LoadContent()
        {
            Sprites = new SpriteBatch(GraphicsDevice);
            fntNormal = Content.Load<SpriteFont>("normal");
            fntLarge = Content.Load<SpriteFont>("large");
            sfcSelected64 = Content.Load<Texture2D>("selected64");
            sfcWhite = Content.Load<Texture2D>("white");
            OpenMenus();
        }

        /// <summary>
        /// The start: the main menu, and the trial menu over it in trial mode.
        /// </summary>
        public void OpenMenus()
        {
            // With no type, the main menu shows a minigame picked at random.
            OpenWindow(new BPWindow(WindowTypes.MENU, null, Player, OffBottom));

            if(Guide.IsTrialMode)
            {
                // The trial menu plays, so that its Tick runs and its keys reach it.
                BPWindow trial = new BPWindow(WindowTypes.MENU, typeof(BPMenu_TrialMenu), Player, OffTop);
                trial.Game.MiniGameState = BPMiniGameStates.PLAYING;
                OpenWindow(trial);
            }
        }

        protected override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();

            foreach(Keys key in keys.GetPressedKeys())
                if(!LastKeys.IsKeyDown(key))
                    KeyPress(key);

            foreach(Keys key in LastKeys.GetPressedKeys())
                if(!keys.IsKeyDown(key))
                    KeyRelease(key);

            LastKeys = keys;

            foreach(BPWindow window in Windows.ToArray())
            {
                window.Update(gameTime);

                if(window.Garbage && window.AnimPos >= 1f)
                {
                    Windows.Remove(window);
                    window.Dispose();
                }
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(new Color(20, 20, 40));
            Sprites.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Each 660x660 window turns about its centre; a window further back (Z) is smaller.
            foreach(BPWindow window in Windows)
                if(window.Sfc != null)
                    Sprites.Draw(window.Sfc, new Vector2(window.Pos.X, window.Pos.Y), null, window.Colour, window.Rot.Z, new Vector2(330f, 330f), 1f / (1f + window.Pos.Z), SpriteEffects.None, 0f);

            Sprites.End();
            base.Draw(gameTime);
        }

        public BPWindow TopWindow()
        {
            for(int i = Windows.Count - 1; i >= 0; i--)
                if(!Windows[i].Garbage)
                    return Windows[i];

            return null;
        }

        /// <summary>
        /// A key goes to the top window's minigame while it plays, but B leaves a playing
        /// minigame; any key leaves a finished one; the menu takes the keys of a minigame in
        /// INTRO.
        /// </summary>
        public void KeyPress(Keys key)
        {
            if(key == Keys.Escape)
            {
                Exit();
                return;
            }

            BPWindow top = TopWindow();

            switch(top.Game.MiniGameState)
            {
                case BPMiniGameStates.PLAYING:
                    if(key == Keys.B && top.Game.WindowType == WindowTypes.MINIGAME)
                        CloseWindow(top, OffBottom);
                    else
                        top.Game.SendKeyPress(key);
                    break;

                case BPMiniGameStates.FINISHED:
                    CloseWindow(top, OffBottom);
                    break;

                case BPMiniGameStates.INTRO:
                    MenuKeyPress(top, key);
                    break;
            }
        }

        public void KeyRelease(Keys key)
        {
            BPWindow top = TopWindow();

            if(top.Game.MiniGameState == BPMiniGameStates.PLAYING)
                top.Game.SendKeyRelease(key);
        }

        void MenuKeyPress(BPWindow menu, Keys key)
        {
            int shown = MiniGames.FindIndex(entry => entry.ClassType == menu.Game.GetType());

            switch(key)
            {
                case Keys.Left:
                    ShowMiniGame(menu, (shown + MiniGames.Count - 1) % MiniGames.Count, -1f);
                    break;

                case Keys.Right:
                    ShowMiniGame(menu, (shown + 1) % MiniGames.Count, 1f);
                    break;

                case Keys.A:
                    PlayMiniGame(menu, false);
                    break;

                case Keys.Y:
                    PlayMiniGame(menu, true);
                    break;
            }
        }

        /// <summary>
        /// The shown menu leaves to one side as the new one comes in from the other.
        /// </summary>
        void ShowMiniGame(BPWindow menu, int index, float direction)
        {
            CloseWindow(menu, Centre - new Vector3(direction * OffSide, 0f, 0f));
            OpenWindow(new BPWindow(WindowTypes.MENU, MiniGames[index].ClassType, Player, Centre + new Vector3(direction * OffSide, 0f, 0f)));
        }

        void PlayMiniGame(BPWindow menu, bool marathon)
        {
            BPWindow window = new BPWindow(WindowTypes.MINIGAME, menu.Game.GetType(), Player, OffBottom);

            if(marathon)
                window.Game.SetMarathon();

            window.Game.Start();
            OpenWindow(window);
        }

        void OpenWindow(BPWindow window)
        {
            window.Colour = Color.White;
            window.SetTarget(Centre, Vector3.Zero);
            Windows.Add(window);
        }

        void CloseWindow(BPWindow window, Vector3 pos)
        {
            window.Garbage = true;
            window.SetTarget(pos, Vector3.Zero);
        }

        /// <summary>
        /// Closes the top window only when it is a menu screen that plays, such as the trial
        /// menu, so the main menu beneath it stays.
        /// </summary>
        public void MenuGoBack()
        {
            BPWindow top = TopWindow();

            if(top.Game.WindowType == WindowTypes.MENU && top.Game.MiniGameState == BPMiniGameStates.PLAYING)
                CloseWindow(top, OffTop);
        }

        public static void PlaySound(string name)
        {
            Game.Content.Load<SoundEffect>(name).Play();
        }

        /// <summary>
        /// The song loops; asking again for the song already playing leaves it playing.
        /// </summary>
        public static void PlayMusic(string name)
        {
            if(Game.CurrentSong == name)
                return;

            Game.CurrentSong = name;
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(Game.Content.Load<Song>(name));
        }

        public static void ShowMarketplace()
        {
            Guide.ShowMarketplace(PlayerIndex.One);
        }
    }
}
