/*
 * Key that pairs a picture name with a grid division. Equality and hashing use both values, so
 * each grid size of a picture keeps its own record. The parameterless constructor and public
 * setters let XmlSerializer build instances.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chopin;

namespace PictureSlider
{
    public class PictureIndex : IEquatable<PictureIndex>
    {
        public PictureIndex()
        {
        }
        public PictureIndex(string pictureName, int sliderDivision)
        {
            this.PictureName = pictureName;
            this.SliderDivision = sliderDivision;
        }

        public string PictureName
        {
            get;
            set;
        }

        public int SliderDivision
        {
            get;
            set;
        }

        public bool Equals(PictureIndex other)
        {
            return this.PictureName == other.PictureName
                && this.SliderDivision == other.SliderDivision;
        }

        public override int GetHashCode()
        {
            // The sum of the two hashes gives equal keys equal hashes, as dictionary lookup
            // requires.
            return PictureName.GetHashCode() + SliderDivision.GetHashCode();
        }
    }
}
