using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chopin
{
    /// <summary>
    /// Stands between two sets of screens: it waits until the screens it told to exit have gone,
    /// then puts the new screens on the stack.
    /// </summary>
    public class LoadingScreen : GameScreen
    {
        const string message = "Loading...";

        bool loadingIsSlow;
        GameScreen[] screensToExit;
        GameScreen[] screensToLoad;

        LoadingScreen(bool loadingIsSlow, GameScreen[] screensToExit, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToExit = screensToExit;
            this.screensToLoad = screensToLoad;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Adds the given screens for a player. Unless keepScreens is set, every screen on the stack
        /// exits first; with it, they stay below the new ones. "Loading..." shows while a slow
        /// load waits.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow, bool keepScreens,
            PlayerIndex? controllingPlayer, params GameScreen[] screensToLoad)
        {
            GameScreen[] screensToExit = keepScreens ? new GameScreen[0] : screenManager.GetScreens();
            foreach (GameScreen screen in screensToExit)
            {
                screen.ExitScreen();
            }

            screenManager.AddScreen(new LoadingScreen(loadingIsSlow, screensToExit, screensToLoad), controllingPlayer);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            GameScreen[] screens = ScreenManager.GetScreens();
            if (ScreenState == ScreenState.Active && !screensToExit.Any(screen => screens.Contains(screen)))
            {
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    ScreenManager.AddScreen(screen, ControllingPlayer);
                }

                // Loading took a while; the next frame should not count it.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

                spriteBatch.Begin();
                spriteBatch.DrawStringCentered(ScreenManager.Font, message, ScreenManager.ScreenCenter,
                    Color.White * (TransitionAlpha / 255f));
                spriteBatch.End();
            }
        }
    }
}
