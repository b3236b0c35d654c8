/*
 * Builds the main menu, where each entry's handler opens the next screen for the player whose
 * input fired it. Play Game goes through a loading screen to picture selection, and Options and
 * Credits are added on top of this menu. A Buy Game entry appears only when startedInTrialMode is
 * true at construction. The Exit entry and cancelling both go through OnCancel, which asks for
 * confirmation before closing the game. When the full version is unlocked, the screen manager is
 * asked to show the main menu again.
 */
namespace PictureSlider
{
    #region Using Statements
    
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Chopin;
    
    #endregion Using Statements
    
    /// <summary>
    /// The main menu of the game, reached from the title screen.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        #region Constructor


        /// <summary>
        /// Constructor fills in the menu contents.
        /// </summary>
        public MainMenuScreen() : base(string.Empty)
        {
            // Menu entries appear in the order they are added here, so reordering these calls
            // reorders the menu.
            MenuEntries.Add(new MenuEntry("Play Game",
                                          delegate(object sender, PlayerIndexEventArgs e)
                                          {
                                              // Unlike the other entries, this one goes through
                                              // LoadingScreen.Load rather than AddScreen, passing
                                              // the index of the player who selected it.
                                              LoadingScreen.Load(ScreenManager, false, true, e.PlayerIndex,
                                                  new PictureSelectionScreen());
                                          }));
            MenuEntries.Add(new MenuEntry("Options",
                                          delegate(object sender, PlayerIndexEventArgs e)
                                          {
                                              ScreenManager.AddScreen(new OptionsMenuScreen(), e.PlayerIndex);
                                          }));
            // The array is built once per menu instance and captured by the Credits handler, so
            // every credits screen opened from this menu shows the same lines, in this order.
            CreditsScreen.CreditLine[] creditLines = new CreditsScreen.CreditLine[]
            {
                new CreditsScreen.CreditLine() { Text = "Picture Slider" },
                new CreditsScreen.CreditLine() { Text = "" },
                new CreditsScreen.CreditLine() { Text = "" },

                new CreditsScreen.CreditLine() { Text = "Game Design" },
                new CreditsScreen.CreditLine() { Text = "Cindy Obtetec" },
                new CreditsScreen.CreditLine() { Text = "Michael Obtetec" },
                new CreditsScreen.CreditLine() { Text = "" },
                new CreditsScreen.CreditLine() { Text = "" },       
                
                new CreditsScreen.CreditLine() { Text = "Programming" },
                new CreditsScreen.CreditLine() { Text = "Michael Obtetec" },
                new CreditsScreen.CreditLine() { Text = "Cindy Obtetec" },
                new CreditsScreen.CreditLine() { Text = "" },
                new CreditsScreen.CreditLine() { Text = "" },

                new CreditsScreen.CreditLine() { Text = "Art & Photos" },
                new CreditsScreen.CreditLine() { Text = "Cindy Obtetec" },
                new CreditsScreen.CreditLine() { Text = "Alan Brook" },
                new CreditsScreen.CreditLine() { Text = "Ruth Brook" },
                new CreditsScreen.CreditLine() { Text = "Nora Fields" },
                new CreditsScreen.CreditLine() { Text = "Lisa Marsh" },
                new CreditsScreen.CreditLine() { Text = "Tom Marsh" },
                new CreditsScreen.CreditLine() { Text = "Ben Brook" },
                new CreditsScreen.CreditLine() { Text = "" },
                new CreditsScreen.CreditLine() { Text = "" },
                new CreditsScreen.CreditLine() { Text = "Graphics made with" },
                new CreditsScreen.CreditLine() { ImageIndex = 1},
                new CreditsScreen.CreditLine() { Text = "" },
                new CreditsScreen.CreditLine() { Text = "" },

                new CreditsScreen.CreditLine() { Text = "Music" },
                new CreditsScreen.CreditLine() { Text = "" },
                new CreditsScreen.CreditLine() { Text = "\"Light Sting\"" },
                new CreditsScreen.CreditLine() { Text = "\"The Chamber\"" },
                new CreditsScreen.CreditLine() { Text = "\"Sapphire Isle\"" },
                new CreditsScreen.CreditLine() { Text = "\"Swimmey Texture\"" },
                new CreditsScreen.CreditLine() { Text = "\"There is Romance\"" },
                new CreditsScreen.CreditLine() { Text = "\"Trio for Piano, Cello, and Clarinet\"" },
                new CreditsScreen.CreditLine() { Text = "\"Water Droplets on the River\"" },
                new CreditsScreen.CreditLine() { Text = "by Kevin MacLeod" },
                new CreditsScreen.CreditLine() { Text = "" },
                new CreditsScreen.CreditLine() { Text = "" },
                new CreditsScreen.CreditLine() { Text = "" },
                new CreditsScreen.CreditLine() { Text = "" },
                new CreditsScreen.CreditLine() { Text = "" },

                new CreditsScreen.CreditLine() { Text = "Special Thanks to" },
                new CreditsScreen.CreditLine() { Text = "Rosa, Edith,"},
                new CreditsScreen.CreditLine() { Text = "&"},
                new CreditsScreen.CreditLine() { Text = "Microsoft"},
            };
            MenuEntries.Add(new MenuEntry("Credits",
                                          delegate(object sender, PlayerIndexEventArgs e)
                                          {
                                              // The font, image and music names are content paths
                                              // and cue names that CreditsScreen loads; renaming
                                              // the assets means changing these strings.
                                              ScreenManager.AddScreen(new CreditsScreen(creditLines,
                                                  "Menu\\Credits\\creditfont",
                                                  "Menu\\Credits\\CreditImages",
                                                  "CreditMusic"),
                                                  e.PlayerIndex);
                                          }));
            // The trial flag is read only here, so an existing menu keeps its Buy Game entry until
            // it is built again.
            if (startedInTrialMode)
            {
                MenuEntries.Add(new MenuEntry("Buy Game",
                                             delegate(object sender, PlayerIndexEventArgs e)
                                             {
                                                 ScreenManager.AddScreen(new MarketplaceScreen(), e.PlayerIndex);
                                             }));
            }
            // Exit reuses OnCancel, so choosing Exit and backing out of the menu both show the
            // same confirmation.
            MenuEntries.Add(new MenuEntry("Exit", OnCancel));

            // The same cue name is used by the title screen.
            MusicCueName = "MenuMusic";
        }


        #endregion Constructor


        #region Handle Input


        /// <summary>
        /// Event handler for when the Exit menu entry is selected.
        /// </summary>
        protected override void OnCancel()
        {
            const string message = "Are you sure you want to exit?";

            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen(message);
            // The game exits only if the message box is accepted; declining just removes the box
            // and leaves this menu in place.
            confirmExitMessageBox.Accepted += delegate(object sender, PlayerIndexEventArgs e)
            {
                ScreenManager.Game.Exit();
            };
            // Passing ControllingPlayer ties the confirmation to the player who controls this
            // menu.
            ScreenManager.AddScreen(confirmExitMessageBox, ControllingPlayer);
        }

        
        #endregion Handle Input

        /// <summary>
        /// Only forwards to the base update, adding no behaviour of its own.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Hands control back to ShowMainMenu for the same controlling player instead of editing
        /// this menu's entries in place.
        /// </summary>
        protected override void FullVersionUnlocked()
        {
            ScreenManager.ShowMainMenu(ControllingPlayer);
        }
    }
}
