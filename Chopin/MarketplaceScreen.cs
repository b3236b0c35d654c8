/*
 * Opens the marketplace for the controlling player, or for player one when any player may control
 * the screen, on its first update. It then exits, and with no transition-off time set, ExitScreen
 * removes it at once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace Chopin
{
    /// <summary>
    /// Shows the marketplace to its player, then exits.
    /// </summary>
    public class MarketplaceScreen : GameScreen
    {
        public MarketplaceScreen()
        {
            IsPopup = true;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            Guide.ShowMarketplace(ControllingPlayer ?? PlayerIndex.One);
            ExitScreen();
        }
    }
}
