using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Chopin;

namespace PictureSlider
{
    /// <summary>
    /// The sound selection menu screen is a popup menu screen that allows you to configure the sound volumes.
    /// </summary>
    class SoundOptionsMenuScreen : MenuScreen
    {
        VolumeMenuEntry soundVolumeMenuEntry;
        VolumeMenuEntry musicVolumeMenuEntry;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SoundOptionsMenuScreen(PlayerData playerData)
            : base("Sound Options")
        {
            soundVolumeMenuEntry = new VolumeMenuEntry("Sound Volume: ",
                () => playerData.SoundVolume,
                (float vol) => playerData.SoundVolume = vol,
                null);
            musicVolumeMenuEntry = new VolumeMenuEntry("Music Volume: ",
                () => playerData.MusicVolume,
                (float vol) => playerData.MusicVolume = vol,
                null);

            MenuEntries.Add(soundVolumeMenuEntry);
            MenuEntries.Add(musicVolumeMenuEntry);

            // Create our menu entries.
            MenuEntry backMenuEntry = new MenuEntry("Back", OnCancel);

            MenuEntries.Add(backMenuEntry);
        }

        public override void LoadContent()
        {
            base.LoadContent();
            ControlsText = "[A] Select    [B] Cancel     [LS] Change Selection";
        }

        public override void UnloadContent()
        {
            base.UnloadContent();
        }

        public override void HandleInput(InputState input)
        {
            if (input.IsMenuLeft(ControllingPlayer))
            {
                VolumeMenuEntry volumeMenuEntry = SelectedMenuEntry as VolumeMenuEntry;
                if (volumeMenuEntry != null)
                {
                    // Clamped before it reaches the setter: the audio category refuses a volume
                    // below zero, and steps of 0.1 can land just off zero.
                    volumeMenuEntry.Volume = Math.Max(volumeMenuEntry.Volume - .1f, 0f);
                }
            }
            else if (input.IsMenuRight(ControllingPlayer))
            {
                VolumeMenuEntry volumeMenuEntry = SelectedMenuEntry as VolumeMenuEntry;
                if (volumeMenuEntry != null)
                {
                    // Upward the setter receives the raw sum, then the clamp writes 1 back when it
                    // overshoots.
                    if ((volumeMenuEntry.Volume += .1f) > 1f)
                    {
                        volumeMenuEntry.Volume = 1f;
                    }
                }
            }

            // Volume keys are handled before the base menu input so left and right adjust the
            // selected bar while up and down still move the selection.
            base.HandleInput(input);
        }

        /// <summary>
        /// MenuEntry for controlling sound and music.
        /// </summary>
        private class VolumeMenuEntry : MenuEntry
        {
            #region Fields
            const int BOX_SPACING = 10;
            // Max Volume is 50 pixels
            const int MAX_VOLUME_LENGTH = 50;

            Func<float> getter;
            Action<float> setter;
            #endregion

            /// <summary>
            /// Constructor.
            /// </summary>
            public VolumeMenuEntry(string text,
                Func<float> getter, Action<float> setter,
                EventHandler<PlayerIndexEventArgs> selected)
                : base(text, selected)
            {
                this.getter = getter;
                this.setter = setter;
            }

            /// <summary>
            /// Reads and writes go straight through the delegates to PlayerData, so the entry holds
            /// no copy of the volume.
            /// </summary>
            public float Volume
            {
                get { return getter(); }
                set { setter(value); }
            }

            public override void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
            {
                base.Draw(screen, position, isSelected, gameTime);

                // Draw the selected entry in yellow, otherwise white.
                Color color = isSelected ? Color.Yellow : Color.White;

                double time = gameTime.TotalGameTime.TotalSeconds;

                // Sin ranges over -1..1, so this gives 0..2, matching the pulse the base entry
                // applies to its text.
                float pulsate = (float)Math.Sin(time * 6) + 1;

                // At full selection fade the scale peaks at 1 + 2 * 0.05 = 1.1, so the bar shifts
                // right as the label grows.
                float scale = 1 + pulsate * 0.05f * selectionFade;

                // Modify the alpha to fade text out during transitions.
                color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

                ScreenManager screenManager = screen.ScreenManager;
                SpriteBatch spriteBatch = screenManager.SpriteBatch;
                SpriteFont font = screenManager.Font;

                // The bar starts BOX_SPACING pixels past the scaled label width and 5 pixels above
                // the text position.
                Vector2 box = new Vector2((font.MeasureString(text).X * scale) + BOX_SPACING, -5);
                
                // The 1x1 blank texture is stretched to MAX_VOLUME_LENGTH * Volume by 8 pixels,
                // e.g. volume 0.5 draws a 25-pixel bar.
                spriteBatch.Draw(screenManager.BlankTexture,
                    position + box,
                    null, color, 0,
                    Vector2.Zero, new Vector2(MAX_VOLUME_LENGTH * Volume, 8),
                    SpriteEffects.None, 0);
            }

            public override int GetWidth(MenuScreen screen)
            {
                    // Reserves four times the full bar length, more than the 50 pixels the bar
                    // itself can reach.
                    return base.GetWidth(screen) + BOX_SPACING + MAX_VOLUME_LENGTH * 4;
            }
        }
    }
}
