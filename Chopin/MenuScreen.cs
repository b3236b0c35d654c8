/*
 * Keeps a list of entries and one selected index, and moves the selection on up and down. Select
 * calls the chosen entry's handlers with the player who pressed it, and cancel calls OnCancel.
 * Each move, select and cancel first triggers a named event through the game's EventingComponent.
 * Draw stacks the entries centred between the title and the controls line, sliding them sideways
 * with the transition.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chopin
{
    /// <summary>
    /// A titled list of entries: up and down move the selection, select runs the entry, cancel
    /// backs out.
    /// </summary>
    public class MenuScreen : GameScreen
    {
        List<MenuEntry> menuEntries = new List<MenuEntry>();
        int selectedEntry = 0;

        public MenuScreen(string menuTitle)
        {
            titleString = menuTitle;
            ControlsText = "[A] Select    [B] Cancel";

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }

        public MenuEntry SelectedMenuEntry
        {
            get { return menuEntries[selectedEntry]; }
        }

        public override void HandleInput(InputState input)
        {
            EventingComponent events = ScreenManager.Game.GetService<EventingComponent>();

            if (input.IsMenuUp(ControllingPlayer))
            {
                // The selection wraps. With three entries, up from 0 gives (0 + 3 - 1) % 3 = 2,
                // and down from 2 gives 0. The modulo needs at least one entry in the list.
                selectedEntry = (selectedEntry + menuEntries.Count - 1) % menuEntries.Count;
                events.TriggerEvent("StandardEvents.MenuMove");
            }
            else if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry = (selectedEntry + 1) % menuEntries.Count;
                events.TriggerEvent("StandardEvents.MenuMove");
            }

            // Select is checked apart from movement, so a move and a select in the same frame act
            // on the newly chosen entry. Select wins over cancel.
            PlayerIndex playerIndex;
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                events.TriggerEvent("StandardEvents.MenuSelect");
                menuEntries[selectedEntry].OnSelectEntry(playerIndex);
            }
            else if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
            {
                events.TriggerEvent("StandardEvents.MenuBack");
                OnCancel();
            }
        }

        /// <summary>
        /// Backing out of the menu exits it.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        /// <summary>
        /// OnCancel in the form of an entry's handler, for entries such as "Back".
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                // An entry counts as selected only while the screen is active, so its highlight
                // fades while another screen has focus.
                menuEntries[i].Update(this, IsActive && i == selectedEntry, gameTime);
            }
        }

        /// <summary>
        /// The title, the entries centred on the screen, and the controls.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            int lineSpacing = ScreenManager.Font.LineSpacing;
            Vector2 center = ScreenManager.ScreenCenter;

            // The entries slide in from the left and out to the right.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2) * (ScreenState == ScreenState.TransitionOn ? -256 : 512);
            // The first entry is raised by half the block's height, so three entries 40 pixels
            // apart around 360 sit at 320, 360 and 400. Halfway through, the squared slide puts
            // entries 64 pixels left coming on and 128 pixels right going off.
            Vector2 position = new Vector2(0, center.Y - (menuEntries.Count - 1) * lineSpacing / 2f);

            spriteBatch.Begin();
            DrawScreenTitle(spriteBatch);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];
                position.X = center.X - menuEntry.GetWidth(this) / 2 + transitionOffset;
                menuEntry.Draw(this, position, IsActive && i == selectedEntry, gameTime);
                position.Y += lineSpacing;
            }

            DrawControlsHelpBox(spriteBatch);
            spriteBatch.End();
        }
    }
}
