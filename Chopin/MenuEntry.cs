using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Chopin
{
    public class PlayerIndexEventArgs : EventArgs
    {
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
        }

        /// <summary>
        /// The player who did it.
        /// </summary>
        public PlayerIndex PlayerIndex { get; private set; }
    }

    /// <summary>
    /// One line of a menu; the selected one is yellow and pulses.
    /// </summary>
    public class MenuEntry
    {
        protected string text;

        /// <summary>
        /// 0 to 1: fades in while the entry is selected and out when it is not.
        /// </summary>
        protected float selectionFade;

        public MenuEntry(string text, EventHandler<PlayerIndexEventArgs> selected)
        {
            this.text = text;
            if (selected != null)
            {
                Selected += selected;
            }
        }

        public event EventHandler<PlayerIndexEventArgs> Selected;

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        internal void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
            {
                Selected(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;
            selectionFade = isSelected ? Math.Min(selectionFade + fadeSpeed, 1) : Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the text from position, its left end, centred on position's height.
        /// </summary>
        public virtual void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            Color color = isSelected ? Color.Yellow : Color.White;

            double time = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;

            SpriteFont font = screen.ScreenManager.Font;
            screen.ScreenManager.SpriteBatch.DrawString(font, text, position, color * (screen.TransitionAlpha / 255f), 0,
                new Vector2(0, font.LineSpacing / 2), scale, SpriteEffects.None, 0);
        }

        public virtual int GetWidth(MenuScreen screen)
        {
            return (int)screen.ScreenManager.Font.MeasureString(text).X;
        }
    }
}
