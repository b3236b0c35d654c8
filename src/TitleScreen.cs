namespace PictureSlider
{
    #region Using Statements
    
    using System;
    
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    
    using Microsoft.Xna.Framework.Storage;
    
    using Chopin;
    
    #endregion Using Statements
    
    /// <summary>
    /// The title screen shown when the game starts.
    /// </summary>
    public class TitleScreen : GameScreen
    {
        #region Fields


        private ContentManager content;

        private Texture2D backgroundTexture;
        private MultiFontString startPrompt;
        private Vector2 startPromptPosition;

        /// <summary>
        /// Not known until someone presses select; every later prompt, load and save uses this
        /// player.
        /// </summary>
        private PlayerIndex newControllingPlayer;
        private bool loadedPlayerData;
        /// <summary>
        /// Ensures the sign-in question is asked only once; a second press continues without
        /// signing in.
        /// </summary>
        private bool askedAboutSigningIn;


        #endregion Fields


        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public TitleScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads graphics content for this screen into its own ContentManager.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            backgroundTexture = content.Load<Texture2D>("Menu\\Title\\title");

            startPrompt = new MultiFontString(ScreenManager, Color.White, "Press [Start]");
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            // Centres the prompt on the screen, then moves it 50 pixels below the centre.
            startPromptPosition = (viewportSize / 2f) - (startPrompt.Size / 2);
            startPromptPosition.Y += 50;

            MusicCueName = "MenuMusic";
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion Initialization


        #region Updating and Drawing


        /// <summary>
        /// Responds to user input, changing from title screen to main menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // We cannot ask for a particular player's input device at the Title screen since nobody as yet is "Player 1."
            // But after a button press, we answer the question, "Whose controller did that?" Now we know the player's index.
            PlayerIndex mostRecentPlayer;

            // Passing null accepts input from any controller and reports which one it was.
            if (input.IsMenuSelect(null, out mostRecentPlayer))
            {
                ScreenManager.Game.GetService<EventingComponent>().TriggerEvent("StandardEvents.MenuSelect");

                // Remember this so the trigger action can use it later
                newControllingPlayer = mostRecentPlayer;

                // A player without a signed-in profile is asked about signing in first; the press
                // is consumed, and they have to press again to go on.
                if (!askedAboutSigningIn && newControllingPlayer.GetSignedInGamer() == null)
                {
                    AskAboutSigningIn();
                    return;
                }

                // Load only when the player can use storage; otherwise go straight to the main
                // menu with the defaults.
                if (PlayerData.CanLoadAndSaveData(newControllingPlayer))
                {
                    SaveLoadScreen loadingScreen = new SaveLoadScreen(LoadData, "Loading", "Please wait.", false);
                    // The main menu is opened only once the load screen has closed, so the loaded
                    // data is in place before it is used.
                    loadingScreen.Exited += (sender, e) =>
                    {
                        if (loadedPlayerData)
                            QuitScreen();
                        else
                            AskAboutSharingHighScores();
                    };
                    ScreenManager.AddScreen(loadingScreen, newControllingPlayer);
                }
                else
                {
                    QuitScreen();
                }
            }
        }

        /// <summary>
        /// Asks the player if they want to sign in.
        /// </summary>
        private void AskAboutSigningIn()
        {
            askedAboutSigningIn = true;
            // The Guide only shows one dialog at a time, so each Guide call is deferred until no
            // Guide dialog is open.
            ShowGuide(delegate
            {
                Guide.BeginShowMessageBox(newControllingPlayer,
                    "Sign in?",
                    "Your high scores and other preferences can only be saved if you sign in.\n\n"
                        + "Do you wish to sign in?",
                    new string[] { "Yes, sign in.", "No, thank you." },
                    0,
                    MessageBoxIcon.Alert,
                    delegate(IAsyncResult ar)
                    {
                        int? result = Guide.EndShowMessageBox(ar);

                        // Button 0 is "Yes, sign in." A null result means the box was dismissed,
                        // which counts as declining.
                        if (result != null && result == 0)
                        {
                            ShowGuide(delegate
                            {
                                // Opens the sign-in panel for one profile; the title screen stays
                                // up, so the player presses select again afterwards.
                                Guide.ShowSignIn(1, false);
                            });
                        }
                        else
                        {
                            QuitScreen();
                        }
                    },
                   null);
            });            
        }

        /// <summary>
        /// Loads the player's data from the device specified.
        /// </summary>
        void LoadData(StorageDevice device)
        {
            HighScoreData.LoadHighScoreData(device);
            loadedPlayerData = PlayerData.LoadPlayerData(ScreenManager.Game, device, newControllingPlayer);
        }

        private void QuitScreen()
        {
            ScreenManager.ShowMainMenu(newControllingPlayer);            
        }
        /// <summary>
        /// Asks the user if they want to share their high scores online.
        /// </summary>
        void AskAboutSharingHighScores()
        {
            ShowGuide(delegate
            {
                // Ask the user if they want to share
                Guide.BeginShowMessageBox(newControllingPlayer,
                        "Share High Scores?",
                        "Would you like to share your high scores with others online?",
                        new string[] { "Yes, share online", "No, local only" },
                        0,
                        MessageBoxIcon.Alert,
                        delegate(IAsyncResult ar)
                        {
                            int? result = Guide.EndShowMessageBox(ar);

                            // Get the player's settings and modify them to reflect the choice
                            PlayerData settings = PlayerData.GetPlayerData(ScreenManager.Game, newControllingPlayer);
                            // Only the first button turns sharing on; dismissing the box leaves it
                            // off.
                            settings.ShareHighScoresOnline = (result != null && result.Value == 0);

                            // Save the settings back to the device
                            SaveLoadScreen screen = new SaveLoadScreen(settings.Save,
                                "Saving", "Please do not turn off the console.", true);
                            screen.Exited += (sender, e) =>
                            {
                                QuitScreen();
                            };

                            ScreenManager.AddScreen(screen, newControllingPlayer);

                        },
                        null);
            });
        }

        private void ShowGuide(Action action)
        {
            TriggersComponent triggers = ScreenManager.Game.GetService<TriggersComponent>();
            // Runs the action once the Guide is no longer visible; tagging it with this screen
            // ties it to this screen.
            Trigger guideTrigger = new Trigger { Tag = this, Condition = () => !Guide.IsVisible, Action = action };

            triggers.AddTrigger(guideTrigger);
        }

        /// <summary>
        /// Updates the background screen. Unlike most screens, the title screen does not
        /// freeze the game beneath it when you are at the main menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Always passes false for coveredByOtherScreen, so this screen keeps fading and stays
            // drawn as a background beneath the menu.
            base.Update(gameTime, otherScreenHasFocus, false);
        }


        /// <summary>
        /// Draws the title screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Draw the background.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Rectangle viewportRect = new Rectangle(0, 0, viewport.Width, viewport.Height);
            byte fade = TransitionAlpha;
            ScreenManager.SpriteBatch.Begin();

            // Fades the background by darkening it towards black as the screen moves on or off.
            ScreenManager.SpriteBatch.Draw(backgroundTexture, viewportRect, new Color(fade, fade, fade));
            
            DrawStartPrompt(gameTime);

            ScreenManager.SpriteBatch.End();
        }

        void DrawStartPrompt(GameTime gameTime)
        {
            byte alpha;
            // While moving on or off, the prompt follows the screen's fade; the pulse only runs
            // once the screen is fully visible.
            if (TransitionAlpha != 255)
            {
                alpha = TransitionAlpha;
            }
            else
            {
                double totalSeconds = gameTime.TotalGameTime.TotalSeconds;
                // The sine wave gives -0.5 to 0.5, one full cycle about every 1.05 seconds.
                double colourVar = Math.Sin(totalSeconds * 6) / 2;

                // From 128 - 127.5 = 0.5 up to 128 + 127.5 = 255.5, so the cast keeps the alpha
                // between 0 and 255.
                alpha = (byte)(128 + 255 * colourVar);
            }

            startPrompt.Draw(ScreenManager.SpriteBatch, startPromptPosition, alpha);
        }

        #endregion Updating and Drawing
    }
}
