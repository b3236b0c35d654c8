/*
 * Maps each picture-and-grid-size key to a best time and renders it as minutes:seconds text,
 * either returned as a string or drawn centered; a key with no entry gives "--:--".
 */
using System;
using Chopin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PictureSlider
{
    public class HighScoreTimeDictionary : XmlSerializableDictionary<PictureIndex, XmlSerializableTimeSpan>
    {
        public string GetTimeString(PictureIndex pictureIndex)
        {
            string retVal;
            if (ContainsKey(pictureIndex))
            {
                // The stored XmlSerializableTimeSpan is assigned straight to a TimeSpan, so this
                // line depends on a conversion between the two types.
                TimeSpan ts = this[pictureIndex];
                // Minutes come from the floored total, so they are not capped at 59: 3725 seconds
                // prints "62:05", and values under ten get a leading zero, as in "03:07".
                retVal = String.Format("{0,2:00}:{1,2:00}", Math.Floor(ts.TotalMinutes), ts.Seconds);
            }
            else
            {
                retVal = "--:--";
            }

            return retVal;
        }

        public void DisplayTime(SpriteFont font, SpriteBatch spriteBatch,
            PictureIndex pictureIndex, Vector2 position, Color color)
        {
            if (ContainsKey(pictureIndex))
            {
                TimeSpan ts = this[pictureIndex];
                spriteBatch.DrawStringCentered(font,
                    String.Format("{0,2:00}:{1,2:00}", Math.Floor(ts.TotalMinutes), ts.Seconds),
                    position, color);
            }
            else
            {
                spriteBatch.DrawStringCentered(font, "--:--", position, color);
            }
        }
    }
}
