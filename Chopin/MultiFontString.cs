using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chopin
{
    /// <summary>
    /// A line of text in the menu font whose bracketed button names, such as [A] or [LS], are
    /// drawn in the button font so that they stand apart.
    /// </summary>
    public class MultiFontString
    {
        List<KeyValuePair<string, SpriteFont>> parts = new List<KeyValuePair<string, SpriteFont>>();
        Color colour;
        Vector2 size;

        public MultiFontString(ScreenManager screenManager, Color colour, string text)
        {
            this.colour = colour;
            Text = text;

            foreach (string part in Regex.Split(text, @"(\[[^\]]*\])"))
            {
                if (part.Length > 0)
                {
                    SpriteFont font = part.StartsWith("[") ? screenManager.ButtonFont : screenManager.Font;
                    parts.Add(new KeyValuePair<string, SpriteFont>(part, font));
                    size.X += font.MeasureString(part).X;
                    size.Y = Math.Max(size.Y, font.LineSpacing);
                }
            }
        }

        internal string Text { get; private set; }

        public Vector2 Size
        {
            get { return size; }
        }

        /// <summary>
        /// Draws the line from position, its top left corner, inside a Begin/End.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 position, byte alpha)
        {
            Color color = colour * (alpha / 255f);

            foreach (KeyValuePair<string, SpriteFont> part in parts)
            {
                SpriteFont font = part.Value;
                spriteBatch.DrawString(font, part.Key, position + new Vector2(0, (size.Y - font.LineSpacing) / 2), color);
                position.X += font.MeasureString(part.Key).X;
            }
        }
    }
}
