/*
 * Sets up the game at 1280x720 and registers the triggers and eventing components both as
 * components and as services. It maps named menu and puzzle events to sound cues, so screens only
 * raise an event and the matching cue plays. The screen manager starts with the logo screen and
 * gets a main-menu callback that loads a menu background with music, plus the main menu. Two
 * SignedOut handlers are attached: one goes to PlayerData, the other restarts at the title screen.
 * LoadContent creates the audio objects and publishes the engine and sound bank as services, and
 * Update pumps the audio engine and the shared Timer each frame.
 */
using System;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Chopin;

namespace PictureSlider
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class PictureSliderGame : Game
    {
        private GraphicsDeviceManager graphics;

        private ScreenManager screenManager;
        private AudioEngine audioEngine;
        private WaveBank soundWaveBank;
        private WaveBank musicWaveBank;
        private SoundBank soundBank;

        public PictureSliderGame()
        {
            Content.RootDirectory = "Content";
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;

            // Gamer Services are for XBox 360 and Networking.
            Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
            
            // Add Chopin Components
            TriggersComponent triggersComponent = new TriggersComponent(this);
            Components.Add(triggersComponent);
            // Registered as a service so screens can fetch it with GetService, as
            // NumSquareSelectionScreen does.
            Services.AddService(triggersComponent);
            EventingComponent eventingComponent = new EventingComponent(this);
            Components.Add(eventingComponent);
            Services.AddService(eventingComponent);

            // Each handler looks up the SoundBank service when the event fires, not at
            // registration. The bank is only added in LoadContent, so these events need
            // LoadContent to have run first.
            eventingComponent.RegisterForEvent("StandardEvents.MenuMove",
                (object sender, EventArgs e) => this.GetService<SoundBank>().PlayCue("MenuMove"));
            eventingComponent.RegisterForEvent("StandardEvents.MenuSelect",
                (object sender, EventArgs e) => this.GetService<SoundBank>().PlayCue("MenuSelect"));
            eventingComponent.RegisterForEvent("StandardEvents.MenuBack",
                (object sender, EventArgs e) => this.GetService<SoundBank>().PlayCue("MenuBack"));
            eventingComponent.RegisterForEvent(Events.PuzzleShuffled,
                (object sender, EventArgs e) => this.GetService<SoundBank>().PlayCue("Shuffle"));
            eventingComponent.RegisterForEvent(Events.PuzzlePieceMoved,
                (object sender, EventArgs e) => this.GetService<SoundBank>().PlayCue("MoveTile"));

            screenManager = new ScreenManager(this);
            screenManager.ShowMainMenu =
                (PlayerIndex? playerIndex) =>
                    { LoadingScreen.Load(screenManager, true, false, playerIndex,
                            new BackgroundScreen("Menu\\background", "MenuMusic"),
                            new MainMenuScreen());
                    };
            Components.Add(screenManager);

            // The first screen has no controlling player, and LogoScreen passes that null on to
            // the title screen.
            screenManager.AddScreen(new LogoScreen(), null);

            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedOut +=
                             new EventHandler<Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs>(PlayerData.OnSignedOutGamer);

            // If the player signs out, then return to title screen.
            Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedOut +=
                (object sender, Microsoft.Xna.Framework.GamerServices.SignedOutEventArgs e) =>
                {
                    // Only the current screen is checked, and a restart happens only when its
                    // controlling player matches the signed-out gamer's index. A null controlling
                    // player never matches.
                    GameScreen current = screenManager.CurrentScreen;
                    if (current != null)
                    {
                        PlayerIndex? index = current.ControllingPlayer;
                        if (index != null && index == e.Gamer.PlayerIndex)
                        {
                            // Loads a title screen together with a message box that explains the
                            // restart.
                            LoadingScreen.Load(screenManager, true, true, null,
                                new TitleScreen(),
                                new MessageBoxScreen("Restarting due to player sign out.", MessageBoxScreen.UsageTextType.OkBack));
                            return;
                        }
                    }
                };
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            audioEngine = new AudioEngine(@"Content\Audio\PictureSlider.xgs");
            soundWaveBank = new WaveBank(audioEngine, @"Content\Audio\Sound Wave Bank.xwb");
            // The offset and packet size arguments make this a streaming wave bank for music.
            musicWaveBank = new WaveBank(audioEngine, @"Content\Audio\Music Wave Bank.xwb", 0, 16);
            soundBank = new SoundBank(audioEngine, @"Content\Audio\Sound Bank.xsb");

            // The cue handlers registered in the constructor depend on these services.
            Services.AddService(audioEngine);
            Services.AddService(soundBank);

            AudioCategory defaultCategory = audioEngine.GetCategory("Default");
	        defaultCategory.SetVolume(1.0f);
            AudioCategory musicCategory = audioEngine.GetCategory("Music");
            // Music plays at 70 percent, while the default category stays at full volume.
            musicCategory.SetVolume(0.7f);
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // The XACT engine has to be updated every frame. Timer.Update drives timers such as
            // the logo screen's 3.5 second exit.
            audioEngine.Update();
            Timer.Update(gameTime);

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Clears to black before the components, including the screen manager, draw.
            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
}
