/*
 * Maps each picture-and-grid-size key to a record holder's name, formatted as a label with a
 * trailing colon, or "(Unknown):" when the key has no entry.
 */
using Chopin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PictureSlider
{
    public class HighScoreNameDictionary : XmlSerializableDictionary<PictureIndex, string>
    {
        public string GetNameString(PictureIndex pictureIndex)
        {
            string retVal;
            if (ContainsKey(pictureIndex))
            {
                retVal = $"{this[pictureIndex]}:";
            }
            else
            {
                retVal = "(Unknown):";
            }

            return retVal;
        }
    }
}
