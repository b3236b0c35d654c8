using Chopin;
using Microsoft.Xna.Framework;

namespace PictureSlider {
    /// <summary>
    /// Zadejte nastavení.
    /// </summary>
    internal class OptionsMenuScreen : MenuScreen {
        private PlayerData currentPlayerData;
        private MenuEntry shareHighScoresOnlineMenuEntry;

        /// <summary>
        /// Construct.
        /// </summary>
        public OptionsMenuScreen() : base("Options") { }

        /// <summary>
        /// Načtěte popisky.
        /// </summary>
        public override void LoadContent() {
            base.LoadContent();

            //Načtěte aktuálního hráče.
            currentPlayerData = PlayerData.GetPlayerData(ScreenManager.Game, ControllingPlayer.Value);

            //Vytvořte položku sdílet nejlepší skóre na internetu.
            shareHighScoresOnlineMenuEntry = new MenuEntry(string.Empty, ShareHighScoresOnlineMenuEntrySelected);
            // The entry is created with empty text and filled here so the label and the toggle
            // handler share one formatting path.
            SetMenuEntryText();

            //Přidat položky do jídelníčku.
            MenuEntries.Add(shareHighScoresOnlineMenuEntry);
            MenuEntries.Add(
                new MenuEntry(
                    "Sound & Music",
                    (sender, e) => ScreenManager.AddScreen(
                        new SoundOptionsMenuScreen(currentPlayerData),
                        e.PlayerIndex)));
            MenuEntries.Add(new MenuEntry("Back", (sender, e) => OnCancel()));
        }

        /// <summary>
        /// Nastaven OptionsEntry Text pro zobrazení.
        /// </summary>
        private void SetMenuEntryText() {
            shareHighScoresOnlineMenuEntry.Text = "Share High Scores Online: " + currentPlayerData.ShareHighScoresOnline;
        }

        /// <summary>
        /// Zavřít obrazovku.
        /// </summary>
        private void ExitMenu() {
            base.OnCancel();
        }

        /// <summary>
        /// Zavolá se, když nabídka dostane na obrazovce před vystoupením z obrazovky.
        /// </summary>
        protected override void OnCancel() {
            //Pokud je možné načíst a uložit data hráče, po zobrazení obrazovky Load Load uložíte data hráče.
            if(PlayerData.CanLoadAndSaveData(ControllingPlayer.Value)) {
                // Saving runs through a save screen; the menu only closes once that screen exits,
                // so the player sees the prompt before leaving.
                SaveLoadScreen saveLoadScreen = new SaveLoadScreen(currentPlayerData.Save, "Saving", "Please do not turn off the console.", true);

                // Calls the base cancel through ExitMenu, because calling OnCancel here would
                // start another save.
                saveLoadScreen.Exited += (sender, e) => ExitMenu();

                ScreenManager.AddScreen(saveLoadScreen, ControllingPlayer);
            }
            else
                base.OnCancel();
        }

        /// <summary>
        /// Přepnout The ShareHighScoresOnline hodnota a nastavte položky nabídky.
        /// </summary>
        private void ShareHighScoresOnlineMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
            // Only the in-memory value changes here; it reaches storage when the menu is
            // cancelled.
            currentPlayerData.ShareHighScoresOnline = !currentPlayerData.ShareHighScoresOnline;
            SetMenuEntryText();
        }
    }
}
