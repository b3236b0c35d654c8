/*
 * Shows a title and a message in a panel over the darkened screens below, and once the screen is
 * fully on, asks the Guide's storage device selector for a device. The selector works
 * asynchronously: Update starts it a single time, and its callback passes the chosen device to the
 * action given to the constructor and then exits the screen. The action therefore runs from the
 * callback, not from Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Chopin
{
    /// <summary>
    /// A popup that shows a title and a message while it gets the storage device from the Guide's
    /// device selector and runs a save or a load on it, then exits.
    /// </summary>
    public class SaveLoadScreen : GameScreen
    {
        Action<StorageDevice> action;
        string title;
        string message;
        /// <summary>
        /// Set on the first active update so that the selector is opened a single time.
        /// </summary>
        bool started;

        public SaveLoadScreen(Action<StorageDevice> action, string title, string message, bool saving)
        {
            this.action = action;
            this.title = title;
            this.message = message;

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Starts once the screen is fully on, so that its title and message have been seen.
            if (!started && ScreenState == ScreenState.Active)
            {
                started = true;

                // Runs when the selector finishes: it gets the device from the result, hands it to
                // the action, and only then exits.
                AsyncCallback deviceSelected = result =>
                {
                    action(Guide.EndShowStorageDeviceSelector(result));
                    ExitScreen();
                };

                // Without a controlling player the selector is opened with no player index.
                if (ControllingPlayer.HasValue)
                {
                    Guide.BeginShowStorageDeviceSelector(ControllingPlayer.Value, deviceSelected, null);
                }
                else
                {
                    Guide.BeginShowStorageDeviceSelector(deviceSelected, null);
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Vector2 center = ScreenManager.ScreenCenter;
            Color color = Color.White * (TransitionAlpha / 255f);

            ScreenManager.FadeBackBufferToBlack((byte)(TransitionAlpha * 2 / 3));

            Vector2 messageSize = font.MeasureString(message);
            int width = (int)Math.Max(messageSize.X, font.MeasureString(title).X) + 64;
            // Room for two text lines plus 16 pixels of padding above and below them.
            int height = font.LineSpacing * 2 + 32;

            spriteBatch.Begin();
            DrawTranslucentBackground(spriteBatch, new Rectangle((int)center.X - width / 2, (int)center.Y - height / 2, width, height),
                ScreenManager.BackgroundSquareColor);
            // Title and message sit half a line above and below the centre, so the pair is centred
            // as a whole.
            spriteBatch.DrawStringCentered(font, title, center - new Vector2(0, font.LineSpacing / 2f), color);
            spriteBatch.DrawStringCentered(font, message, center + new Vector2(0, font.LineSpacing / 2f), color);
            spriteBatch.End();
        }
    }
}
