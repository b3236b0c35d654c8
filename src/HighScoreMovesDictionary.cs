/*
 * Maps each picture-and-grid-size key to a best move count and turns it into text, either returned
 * as a string or drawn centered through the sprite batch extension; a key with no entry shows "--"
 * instead of a number.
 */
using System;
using Chopin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PictureSlider
{
    public class HighScoreMovesDictionary : XmlSerializableDictionary<PictureIndex, int>
    {
        public string GetMoveString(PictureIndex pictureIndex)
        {
            string retVal;
            if (ContainsKey(pictureIndex))
            {
                int moves = base[pictureIndex];
                retVal = String.Format("{0}", moves);
            }
            else
            {
                // A missing key, such as a grid size with no stored count, gives this placeholder
                // rather than a zero.
                retVal = "--";
            }

            return retVal;
        }

        public void DisplayMoves(SpriteFont font, SpriteBatch spriteBatch,
            PictureIndex pictureIndex, Vector2 position, Color color)
        {
            if (ContainsKey(pictureIndex))
            {
                int moves = base[pictureIndex];
                spriteBatch.DrawStringCentered(font,
                    String.Format("{0}", moves),
                    position, color);
            }
            else
            {
                spriteBatch.DrawStringCentered(font, "--", position, color);
            }
        }
    }
}
