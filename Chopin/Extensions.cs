using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Chopin
{
    public static class Extensions
    {
        /// <summary>
        /// The game's service of that type, or null.
        /// </summary>
        public static T GetService<T>(this Game game) where T : class
        {
            return (T)game.Services.GetService(typeof(T));
        }

        /// <summary>
        /// Draws the text centred on position.
        /// </summary>
        public static void DrawStringCentered(this SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color colour)
        {
            spriteBatch.DrawString(font, text, position, colour, 0, font.MeasureString(text) / 2, 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// The gamer signed in on that index, or null.
        /// </summary>
        public static SignedInGamer GetSignedInGamer(this PlayerIndex playerIndex)
        {
            return Gamer.SignedInGamers[playerIndex];
        }

        /// <summary>
        /// The gamertag, or for a player who is not signed in a name such as "Player One".
        /// </summary>
        public static string GetName(this PlayerIndex playerIndex)
        {
            SignedInGamer gamer = playerIndex.GetSignedInGamer();
            return gamer != null ? gamer.Gamertag : "Player " + playerIndex;
        }
    }
}
