/*
 * Shows a splash made of two text lines and a logo texture that fade in and out, then hands over
 * to the title screen. The constructor sets two-second transitions and starts a 3.5 second timer
 * that calls ExitScreen, while select or cancel input exits sooner. LoadContent also loads the
 * picture thumbnails and places the text and logo around the screen centre. OnExited adds the
 * TitleScreen, so the title screen follows however the splash ends.
 */
using System;
using Microsoft.Xna.Framework;
using Chopin;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PictureSlider
{
    public class LogoScreen : GameScreen
    {
        const string logoText1 = "Bright Pixel Studio";
        const string logoText2 = "Presents";

        Vector2 textPosition1;
        Vector2 textPosition2;
        Vector2 logoPosition;

        Texture2D qualeLiaLogo;

        public LogoScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(2);
            TransitionOffTime = TimeSpan.FromSeconds(2);

            // The shared Timer is advanced in PictureSliderGame.Update, so this countdown runs on
            // game time.
            Timer.CreateTimer(3.5f, () => ExitScreen());
        }

        public override void LoadContent()
        {
            PictureSelectionScreen.InitializeThumbnails(ScreenManager.Game.Content);
            qualeLiaLogo = ScreenManager.Game.Content.Load<Texture2D>("QualeLia");
            Vector2 logo1Size = ScreenManager.Font.MeasureString(logoText1);
            Vector2 logo2Size = ScreenManager.Font.MeasureString(logoText2);

            Vector2 textOrigin1 = new Vector2(logo1Size.X / 2, (logo1Size.Y + logo2Size.Y) / 2 - logo1Size.Y - qualeLiaLogo.Height / 2f);
            Vector2 textOrigin2 = new Vector2(logo2Size.X / 2, (logo1Size.Y + logo2Size.Y) / 2 - logo1Size.Y - logo2Size.Y - qualeLiaLogo.Height / 2f);
            Vector2 logoOrigin = new Vector2(qualeLiaLogo.Width / 2f, qualeLiaLogo.Height / 2f);

            textPosition1 = ScreenManager.ScreenCenter - textOrigin1;
            textPosition2 = ScreenManager.ScreenCenter - textOrigin2;
            logoPosition = ScreenManager.ScreenCenter - logoOrigin;
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex idx;
            if (input.IsMenuCancel(ControllingPlayer, out idx) || input.IsMenuSelect(ControllingPlayer, out idx))
            {
                ExitScreen();
            }
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The covered flag is forced to false, so the base transition logic treats the splash
            // as never covered by another screen.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();
            // TransitionAlpha supplies the alpha channel, so the text and the logo fade together.
            spriteBatch.DrawString(ScreenManager.Font, logoText1, textPosition1, new Color(255, 255, 255, (int)TransitionAlpha));
            spriteBatch.DrawString(ScreenManager.Font, logoText2, textPosition2, new Color(255, 255, 255, (int)TransitionAlpha));
            spriteBatch.Draw(qualeLiaLogo, logoPosition, new Color(255, 255, 255, (int)TransitionAlpha));
            spriteBatch.End();
        }

        protected override void OnExited()
        {
            base.OnExited();
            // The title screen gets the same controlling player, which is null when the splash was
            // added with none.
            ScreenManager.AddScreen(new TitleScreen(), ControllingPlayer);
        }
    }
}
