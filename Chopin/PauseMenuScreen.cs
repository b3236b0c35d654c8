using Microsoft.Xna.Framework;

namespace Chopin
{
    /// <summary>
    /// The pause menu over the game: back to it, or quit to the main menu.
    /// </summary>
    public class PauseMenuScreen : MenuScreen
    {
        public PauseMenuScreen()
            : base("Paused")
        {
            IsPopup = true;

            MenuEntries.Add(new MenuEntry("Resume Game", OnCancel));
            MenuEntries.Add(new MenuEntry("Quit Game", (sender, e) => ScreenManager.ShowMainMenu(ControllingPlayer)));
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.FadeBackBufferToBlack((byte)(TransitionAlpha * 2 / 3));

            base.Draw(gameTime);
        }
    }
}
