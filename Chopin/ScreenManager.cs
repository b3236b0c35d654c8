using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Chopin
{
    /// <summary>
    /// Holds the stack of screens: updates them from the top down, hands the input to the top
    /// screen that has focus, and draws them from the bottom up.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        List<GameScreen> screens = new List<GameScreen>();
        InputState input = new InputState();
        bool contentLoaded;

        /// <summary>
        /// The top screen that is not leaving, as of the last update; its music plays when it
        /// changes.
        /// </summary>
        GameScreen musicScreen;
        Cue music;

        public ScreenManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Shows the main menu for a player; the game decides what that takes.
        /// </summary>
        public Action<PlayerIndex?> ShowMainMenu { get; set; }

        public SpriteBatch SpriteBatch { get; private set; }

        /// <summary>
        /// The menu font.
        /// </summary>
        public SpriteFont Font { get; private set; }

        /// <summary>
        /// The font that button names such as [A] are drawn in.
        /// </summary>
        internal SpriteFont ButtonFont { get; private set; }

        /// <summary>
        /// A 1x1 white texture, stretched to draw plain rectangles.
        /// </summary>
        public Texture2D BlankTexture { get; private set; }

        /// <summary>
        /// The top screen, or null when there is none.
        /// </summary>
        public GameScreen CurrentScreen
        {
            get { return screens.Count > 0 ? screens[screens.Count - 1] : null; }
        }

        /// <summary>
        /// The middle 80% of the viewport, which every television shows.
        /// </summary>
        public Rectangle TitleSafeArea
        {
            get
            {
                Viewport viewport = GraphicsDevice.Viewport;
                return new Rectangle(viewport.X + viewport.Width / 10, viewport.Y + viewport.Height / 10,
                    viewport.Width * 8 / 10, viewport.Height * 8 / 10);
            }
        }

        public Vector2 ScreenCenter
        {
            get
            {
                Viewport viewport = GraphicsDevice.Viewport;
                return new Vector2(viewport.Width / 2f, viewport.Height / 2f);
            }
        }

        /// <summary>
        /// A translucent colour for the panels behind text.
        /// </summary>
        public Color BackgroundSquareColor
        {
            get { return Color.Black * 0.6f; }
        }

        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            Font = Game.Content.Load<SpriteFont>("Chopin\\menufont");
            ButtonFont = Game.Content.Load<SpriteFont>("Chopin\\buttonfont");
            BlankTexture = new Texture2D(GraphicsDevice, 1, 1);
            BlankTexture.SetData(new Color[] { Color.White });
            contentLoaded = true;

            // Screens added before the graphics device was there load now.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        public override void Update(GameTime gameTime)
        {
            input.Update();

            // Screens may be added and removed while they update, so the loop works on a copy.
            List<GameScreen> screensToUpdate = new List<GameScreen>(screens);
            bool otherScreenHasFocus = false;
            bool coveredByOtherScreen = false;

            for (int i = screensToUpdate.Count - 1; i >= 0; i--)
            {
                GameScreen screen = screensToUpdate[i];
                if (!screens.Contains(screen))
                {
                    continue;
                }

                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                if (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active)
                {
                    // Only the top screen with focus takes the input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput(input);
                        otherScreenHasFocus = true;
                    }

                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }

            GameScreen topScreen = screens.FindLast(screen => !screen.IsExiting);
            if (topScreen != musicScreen)
            {
                musicScreen = topScreen;
                if (topScreen != null && topScreen.MusicCueName != null)
                {
                    PlayMusic(topScreen.MusicCueName);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens.ToArray())
            {
                if (screen.ScreenState != ScreenState.Hidden)
                {
                    screen.Draw(gameTime);
                }
            }
        }

        /// <summary>
        /// Puts a screen on top of the stack for a player (null: any player).
        /// </summary>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            screen.IsExiting = false;

            if (contentLoaded)
            {
                screen.LoadContent();
            }

            screens.Add(screen);
            screen.ComeOn(ScreenState.TransitionOn);
        }

        /// <summary>
        /// Takes a screen off the stack at once; use GameScreen.ExitScreen to let it transition off.
        /// </summary>
        public void RemoveScreen(GameScreen screen)
        {
            if (!screens.Contains(screen))
            {
                return;
            }

            if (contentLoaded)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            screen.OnExited();
        }

        /// <summary>
        /// The screens in stack order, the top one last.
        /// </summary>
        public GameScreen[] GetScreens()
        {
            return screens.ToArray();
        }

        /// <summary>
        /// Plays a cue of the sound bank in place of the music now playing; an empty name stops the
        /// music, and the cue already playing goes on.
        /// </summary>
        public void PlayMusic(string cueName)
        {
            if (music != null && music.Name == cueName && !music.IsStopped)
            {
                return;
            }

            if (music != null)
            {
                music.Stop(AudioStopOptions.Immediate);
                music = null;
            }

            if (!String.IsNullOrEmpty(cueName))
            {
                music = Game.GetService<SoundBank>().GetCue(cueName);
                music.Play();
            }
        }

        /// <summary>
        /// Darkens everything drawn so far; 255 is black.
        /// </summary>
        public void FadeBackBufferToBlack(byte alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            SpriteBatch.Begin();
            SpriteBatch.Draw(BlankTexture, new Rectangle(0, 0, viewport.Width, viewport.Height), Color.Black * (alpha / 255f));
            SpriteBatch.End();
        }
    }
}
