/*
 * Draws one texture stretched over the whole viewport and faded with the screen's transition.
 * Update always tells the base class the screen is uncovered, so it keeps transitioning on and
 * stays drawn beneath every screen added above it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Chopin
{
    /// <summary>
    /// A texture over the whole viewport that stays drawn under the screens above it.
    /// </summary>
    public class BackgroundScreen : GameScreen
    {
        ContentManager content;
        Texture2D backgroundTexture;
        string textureName;

        public BackgroundScreen(string textureName, string musicCueName)
        {
            this.textureName = textureName;
            MusicCueName = musicCueName;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            // The content manager is made once and kept, so a second load reuses it.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            backgroundTexture = content.Load<Texture2D>(textureName);
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Never covered, so it is never hidden.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            spriteBatch.Begin();
            // The destination rectangle is the viewport's size, so the texture fills the screen
            // whatever its own size. The colour goes from transparent to opaque as TransitionAlpha
            // goes from 0 to 255.
            spriteBatch.Draw(backgroundTexture, new Rectangle(0, 0, viewport.Width, viewport.Height),
                Color.White * (TransitionAlpha / 255f));
            spriteBatch.End();
        }
    }
}
