/*
 * Pairs a named texture with its pixel dimensions, which are read from the texture the first time
 * Size is requested while a texture is set.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PictureSlider
{
    class Picture
    {
        public string Name { get; set; }
        
        public Texture2D Texture { get; set; }

        public Vector2 Size { 
            get 
            {
                // Zero means not yet measured, so while Texture is null the getter returns zero
                // and tries again on later reads.
                if (this.size == Vector2.Zero && this.Texture != null) 
                {
                    this.size = new Vector2(Texture.Width, Texture.Height);
                }
                
                return this.size;
            }
        }

        Vector2 size = Vector2.Zero;
    }
}
