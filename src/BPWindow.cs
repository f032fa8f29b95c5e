/*
 * Hosts one mini-game in a window that is drawn off-screen and whose 3D position and rotation are
 * animated. The constructor creates the mini-game, picking a random one from BP.Game.MiniGames for
 * a menu window given no type. Each Update eases Pos and Rot toward the targets set by SetTarget,
 * then ticks and renders the game into a 640 px inner target. It then frames that image inside a
 * 660 px outer target and leaves the result in Sfc. Dispose releases both targets and the game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace BPXNA
{
    public class BPWindow : IDisposable
    {
        private RenderTarget2D TargetOuter;
        private RenderTarget2D TargetInner;
        public Texture2D Sfc;
        WindowTypes WindowType;
        public Vector3 TargetPos;
        public Vector3 TargetRot;
        public Vector3 Pos;
        public Vector3 Rot;
        public Color Colour;
        public BPMiniGame Game;
        public BPPlayer Player;
        /// <summary>
        /// Progress of the move toward TargetPos and TargetRot, from 0 after SetTarget up to 1 when
        /// finished.
        /// </summary>
        public float AnimPos;
        public bool Garbage;

        public BPWindow(WindowTypes windowtype, Type game, BPPlayer owner, Vector3 startpos)
        {
            Player = owner;
            WindowType = windowtype;
            Pos = startpos;
            InitRenderTargets();

            if(WindowType == WindowTypes.MENU)
            {
                if(game == null)
                {
                    int randgame = Player.Rand.Next(0, BP.Game.MiniGames.Count);
                    Game = (BPMiniGame)Activator.CreateInstance(BP.Game.MiniGames[randgame].ClassType);
                    Game.Init(BP.Game, BP.Sprites, owner);
                }
                else
                {
                    Game = (BPMiniGame)Activator.CreateInstance(game);
                    Game.Init(BP.Game, BP.Sprites, owner);
                }

                // Menu windows switch to the professor music, except during a BRAINRACE.
                if(BP.Game.PlayState != PlayStates.BRAINRACE)
                    BP.PlayMusic("professor");
            }
            else
            {
                try
                {
                    Game = (BPMiniGame)Activator.CreateInstance(game);
                    Game.Init(BP.Game, BP.Sprites, owner);
                    // Non-menu windows start in the PLAYING state, so Update ticks them at once.
                    Game.MiniGameState = BPMiniGameStates.PLAYING;
                }
                catch
                {
                }
            }

            Game.WindowType = windowtype;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                FreeRenderTargets();

                if(Sfc != null)
                {
                    Sfc.Dispose();
                    Sfc = null;
                }

                if(Game != null)
                {
                    Game.Dispose();
                    Game = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void FreeRenderTargets()
        {
            if(TargetInner != null)
            {
                TargetInner.Dispose();
                TargetInner = null;
            }

            if(TargetOuter != null)
            {
                TargetOuter.Dispose();
                TargetOuter = null;
            }
        }

        public void InitRenderTargets()
        {
            // Freeing first lets this be called again without leaving the old targets undisposed.
            FreeRenderTargets();
            TargetOuter = new RenderTarget2D(BP.Game.GraphicsDevice, 660, 660, false, SurfaceFormat.Color, DepthFormat.None, BP.Game.GraphicsDevice.PresentationParameters.MultiSampleCount, RenderTargetUsage.DiscardContents);
            // The inner target is 20 px smaller so it can be drawn at (10, 10) in the outer one,
            // leaving a 10 px border in the outer clear colour.
            TargetInner = new RenderTarget2D(BP.Game.GraphicsDevice, 640, 640, false, SurfaceFormat.Color, DepthFormat.None, BP.Game.GraphicsDevice.PresentationParameters.MultiSampleCount, RenderTargetUsage.DiscardContents);
        }

        public void Update(GameTime gameTime)
        {
            if(AnimPos < 1f)
            {
                // Each frame eases from the current value rather than the starting one, by a
                // growing amount; AnimPos rises by 0.75 per second, so the move ends after about
                // 1.33 seconds, when the values snap to the targets.
                Pos.X = MathHelper.SmoothStep(Pos.X, TargetPos.X, AnimPos);
                Pos.Y = MathHelper.SmoothStep(Pos.Y, TargetPos.Y, AnimPos);
                Pos.Z = MathHelper.SmoothStep(Pos.Z, TargetPos.Z, AnimPos);
                Rot.X = MathHelper.SmoothStep(Rot.X, TargetRot.X, AnimPos);
                Rot.Y = MathHelper.SmoothStep(Rot.Y, TargetRot.Y, AnimPos);
                Rot.Z = MathHelper.SmoothStep(Rot.Z, TargetRot.Z, AnimPos);
                AnimPos += 0.75f * (float)gameTime.ElapsedGameTime.TotalSeconds;
                
                if(AnimPos >= 1f)
                {
                    AnimPos = 1f;
                    Pos = TargetPos;
                    Rot = TargetRot;
                }
            }

            BP.Game.GraphicsDevice.SetRenderTarget(TargetInner);

            if(WindowType == WindowTypes.MENU)
                BP.Game.GraphicsDevice.Clear(new Color(215, 215, 255, 32));
            
            BP.Sprites.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);          
            
            // The game advances only while it is PLAYING and the game window is active, but it is
            // rendered either way.
            if(Game.MiniGameState == BPMiniGameStates.PLAYING && BP.Game.IsActive)
                Game.Tick((float)gameTime.ElapsedGameTime.TotalSeconds);

            Game.Render(gameTime);

            BP.Sprites.End();

            // The target must be unset before what was drawn into it can be read as a texture.
            BP.Game.GraphicsDevice.SetRenderTarget(null);
            Sfc = TargetInner;
            BP.Game.GraphicsDevice.SetRenderTarget(TargetOuter);

            // Menu windows get a black frame, others a dark translucent blue one.
            if(WindowType == WindowTypes.MENU)
                BP.Game.GraphicsDevice.Clear(Color.Black);
            else
                BP.Game.GraphicsDevice.Clear(new Color(0, 0, 30, 220));

            BP.Sprites.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            BP.Sprites.Draw(Sfc, new Rectangle(10, 10, 640, 640), Color.White);
            BP.Sprites.End();

            BP.Game.GraphicsDevice.SetRenderTarget(null);
            // Sfc ends up as the framed outer target, which is what callers read.
            Sfc = TargetOuter;
        }

        public void SetTarget(Vector3 pos, Vector3 rot)
        {
            TargetPos = pos;
            TargetRot = rot;
            // Resetting AnimPos restarts the easing in Update from wherever the window currently
            // is.
            AnimPos = 0f;
        }
    }
}
