/*
 * Shows a message in a translucent panel over the darkened screens below, with a hint line of
 * button names under it. Select or cancel from the controlling player exits the box and then
 * raises Accepted or Cancelled with the index of the player who pressed. The hint line is built in
 * LoadContent from the ScreenManager's fonts, so Draw depends on LoadContent having run first.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chopin
{
    /// <summary>
    /// A popup message over the screens below it; select accepts it and cancel cancels it.
    /// </summary>
    public class MessageBoxScreen : GameScreen
    {
        /// <summary>
        /// Which words the buttons get.
        /// </summary>
        public enum UsageTextType
        {
            OkCancel,
            OkBack,
        }

        string message;
        string usageText;
        MultiFontString usage;

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        public MessageBoxScreen(string message)
            : this(message, UsageTextType.OkCancel)
        {
        }

        public MessageBoxScreen(string message, UsageTextType usageTextType)
        {
            this.message = message;
            // Every type but OkBack, OkCancel included, gets the Cancel wording.
            usageText = usageTextType == UsageTextType.OkBack ? "[A] OK    [B] Back" : "[A] OK    [B] Cancel";

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            // No transition off: the box is off the stack before its handlers run.
            TransitionOffTime = TimeSpan.Zero;
        }

        public override void LoadContent()
        {
            usage = new MultiFontString(ScreenManager, Color.White, usageText);
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // Select is checked first, so a frame in which both are pressed counts as accepting.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
                if (Accepted != null)
                {
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                }
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
                if (Cancelled != null)
                {
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darkens the screens beneath by two thirds of the transition alpha: fully on, 255
            // gives 170.
            ScreenManager.FadeBackBufferToBlack((byte)(TransitionAlpha * 2 / 3));

            Vector2 textSize = font.MeasureString(message);
            // Centres the message and hint line as one block: with the centre at (640, 360), a
            // 300x40 message and a 30-high hint line, the message starts at (490, 325).
            Vector2 textPosition = ScreenManager.ScreenCenter - (textSize + new Vector2(0, usage.Size.Y)) / 2;
            // The panel reaches 32 pixels left of and 16 above the message, and is as wide as the
            // wider of the two lines plus 32 on each side.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - 32, (int)textPosition.Y - 16,
                (int)Math.Max(textSize.X, usage.Size.X) + 64, (int)(textSize.Y + usage.Size.Y) + 32);

            spriteBatch.Begin();
            DrawTranslucentBackground(spriteBatch, backgroundRectangle, Color.DarkSlateBlue);
            spriteBatch.DrawString(font, message, textPosition, Color.White * (TransitionAlpha / 255f));
            usage.Draw(spriteBatch, new Vector2(ScreenManager.ScreenCenter.X - usage.Size.X / 2, textPosition.Y + textSize.Y), TransitionAlpha);
            spriteBatch.End();
        }
    }
}
