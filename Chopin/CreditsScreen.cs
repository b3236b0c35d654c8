/*
 * Scrolls a list of credit lines, text or images, upward from below the viewport at a fixed speed,
 * and exits once the whole list has passed the top or the player cancels. LoadContent loads the
 * font and each line's image, and adds up the list's total height, which Update uses to tell when
 * scrolling is done. Draw lays the lines out from a single y. That y starts at the viewport height
 * minus the scroll offset and grows by each line's height, so no layout is stored.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Chopin
{
    /// <summary>
    /// Credit lines that scroll up from the bottom of the screen; the screen exits once the last
    /// line has gone off the top, or on cancel.
    /// </summary>
    public class CreditsScreen : GameScreen
    {
        /// <summary>
        /// A line of text, or an image of the credits' images when ImageIndex is set (from 1).
        /// </summary>
        public class CreditLine
        {
            public string Text { get; set; }
            public int ImageIndex { get; set; }
        }

        /// <summary>
        /// Pixels a second.
        /// </summary>
        const float scrollSpeed = 60f;

        CreditLine[] creditLines;
        string fontName;
        string imagesName;

        ContentManager content;
        SpriteFont font;
        Dictionary<int, Texture2D> images = new Dictionary<int, Texture2D>();
        float creditsHeight;
        float scrollOffset;

        public CreditsScreen(CreditLine[] creditLines, string fontName, string imagesName, string musicCueName)
        {
            this.creditLines = creditLines;
            this.fontName = fontName;
            this.imagesName = imagesName;
            MusicCueName = musicCueName;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            font = content.Load<SpriteFont>(fontName);
            foreach (CreditLine line in creditLines)
            {
                // The image is loaded before GetHeight runs for the same line, because an image
                // line's height is read from the images dictionary.
                if (line.ImageIndex > 0)
                {
                    // Images are loaded by their index inside the imagesName folder, so index 3
                    // loads imagesName\3. A repeated index stores into the same key.
                    images[line.ImageIndex] = content.Load<Texture2D>(imagesName + "\\" + line.ImageIndex);
                }
                creditsHeight += GetHeight(line);
            }
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void HandleInput(InputState input)
        {
            if (input.IsMenuCancel(ControllingPlayer))
            {
                ScreenManager.Game.GetService<EventingComponent>().TriggerEvent("StandardEvents.MenuBack");
                ExitScreen();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Scrolling advances only while the screen is active. It pauses while another screen
            // has focus and stops once the screen starts transitioning off.
            if (IsActive)
            {
                scrollOffset += scrollSpeed * (float)gameTime.ElapsedGameTime.TotalSeconds;

                // The lines start below the bottom edge; they are gone once they have scrolled
                // the viewport's height and their own.
                if (scrollOffset > ScreenManager.GraphicsDevice.Viewport.Height + creditsHeight)
                {
                    // With a 720-pixel viewport and 480 pixels of credits, this fires after 1200
                    // pixels of scrolling, which is 20 seconds at 60 pixels a second.
                    ExitScreen();
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Color color = Color.White * (TransitionAlpha / 255f);
            float centerX = ScreenManager.ScreenCenter.X;
            float y = ScreenManager.GraphicsDevice.Viewport.Height - scrollOffset;

            spriteBatch.Begin();
            foreach (CreditLine line in creditLines)
            {
                if (line.ImageIndex > 0)
                {
                    Texture2D image = images[line.ImageIndex];
                    spriteBatch.Draw(image, new Vector2(centerX - image.Width / 2f, y), color);
                }
                else
                {
                    // The text is centred horizontally, and its centre sits half a line below y,
                    // so its top lies at y like an image's top.
                    spriteBatch.DrawStringCentered(font, line.Text, new Vector2(centerX, y + font.LineSpacing / 2f), color);
                }
                y += GetHeight(line);
            }
            spriteBatch.End();
        }

        float GetHeight(CreditLine line)
        {
            return line.ImageIndex > 0 ? images[line.ImageIndex].Height : font.LineSpacing;
        }
    }
}
