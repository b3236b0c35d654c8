using Microsoft.Xna.Framework;

namespace Chopin
{
    public static class Utility
    {
        /// <summary>
        /// The rectangle at position with that size.
        /// </summary>
        public static Rectangle RectangleFromVectors(Vector2 position, Vector2 size)
        {
            return new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);
        }
    }
}
