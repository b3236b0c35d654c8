using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace Chopin
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    /// <summary>
    /// One layer of the screen stack. It transitions on when added, off when covered or leaving,
    /// and takes the input while it is the top screen with focus.
    /// </summary>
    public abstract class GameScreen
    {
        /// <summary>
        /// The title DrawScreenTitle draws.
        /// </summary>
        protected string titleString;

        /// <summary>
        /// Whether the game was in trial mode when this screen was made.
        /// </summary>
        protected bool startedInTrialMode = Guide.IsTrialMode;

        ScreenState screenState = ScreenState.Hidden;
        float transitionPosition = 1;
        bool otherScreenHasFocus;
        MultiFontString controls;

        /// <summary>
        /// Raised each time the screen starts to come on, before it is drawn.
        /// </summary>
        public event EventHandler TransitionOn;

        /// <summary>
        /// Raised once the screen has been taken off the stack.
        /// </summary>
        public event EventHandler Exited;

        /// <summary>
        /// A popup leaves the screens below it drawn.
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }

        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 1 while off, 0 when fully on.
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
        }

        /// <summary>
        /// 255 when fully on, 0 while off.
        /// </summary>
        public byte TransitionAlpha
        {
            get { return (byte)(255 - TransitionPosition * 255); }
        }

        public ScreenState ScreenState
        {
            get { return screenState; }
        }

        public bool IsExiting { get; internal set; }

        /// <summary>
        /// Coming on or on, and no screen above has focus.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !otherScreenHasFocus
                    && (screenState == ScreenState.TransitionOn || screenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// The player whose input the screen takes; null for any player.
        /// </summary>
        public PlayerIndex? ControllingPlayer { get; internal set; }

        public ScreenManager ScreenManager { get; internal set; }

        /// <summary>
        /// The music that plays when the screen comes on top; null leaves the music as it is.
        /// </summary>
        public string MusicCueName { get; protected set; }

        /// <summary>
        /// The controls line, such as "[A] Select    [B] Cancel".
        /// </summary>
        public string ControlsText { get; protected set; }

        public virtual void LoadContent()
        {
        }

        public virtual void UnloadContent()
        {
        }

        public virtual void HandleInput(InputState input)
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Moves the transition; runs whether or not the screen has focus.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (IsExiting)
            {
                screenState = ScreenState.TransitionOff;
                if (!UpdateTransition(gameTime, TransitionOffTime, 1))
                {
                    ScreenManager.RemoveScreen(this);
                }
                return;
            }

            if (coveredByOtherScreen)
            {
                screenState = UpdateTransition(gameTime, TransitionOffTime, 1) ? ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                ComeOn(UpdateTransition(gameTime, TransitionOnTime, -1) ? ScreenState.TransitionOn : ScreenState.Active);
            }

            if (startedInTrialMode && !Guide.IsTrialMode)
            {
                startedInTrialMode = false;
                FullVersionUnlocked();
            }
        }

        /// <summary>
        /// Lets the screen transition off, then takes it off the stack; at once when it has no
        /// transition off.
        /// </summary>
        public virtual void ExitScreen()
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }

        protected internal virtual void OnExited()
        {
            if (Exited != null)
            {
                Exited(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called once when trial mode ends while the screen is up.
        /// </summary>
        protected virtual void FullVersionUnlocked()
        {
        }

        internal void ComeOn(ScreenState state)
        {
            bool wasOff = screenState == ScreenState.Hidden || screenState == ScreenState.TransitionOff;
            screenState = state;
            if (wasOff && TransitionOn != null)
            {
                TransitionOn(this, EventArgs.Empty);
            }
        }

        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float delta = time == TimeSpan.Zero ? 1 : (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            transitionPosition += delta * direction;

            if ((direction < 0 && transitionPosition <= 0) || (direction > 0 && transitionPosition >= 1))
            {
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Draws the controls line near the bottom of the title-safe area, inside a Begin/End.
        /// </summary>
        public void DrawControlsHelpBox(SpriteBatch spriteBatch)
        {
            if (String.IsNullOrEmpty(ControlsText))
            {
                return;
            }

            if (controls == null || controls.Text != ControlsText)
            {
                controls = new MultiFontString(ScreenManager, Color.White, ControlsText);
            }

            Rectangle safeArea = ScreenManager.TitleSafeArea;
            Vector2 position = new Vector2(safeArea.Center.X - controls.Size.X / 2, safeArea.Bottom - controls.Size.Y);
            DrawTranslucentBackground(spriteBatch,
                new Rectangle((int)position.X - 10, (int)position.Y - 5, (int)controls.Size.X + 20, (int)controls.Size.Y + 10),
                ScreenManager.BackgroundSquareColor);
            controls.Draw(spriteBatch, position, TransitionAlpha);
        }

        /// <summary>
        /// Draws the title centred at the top of the title-safe area, inside a Begin/End.
        /// </summary>
        public void DrawScreenTitle(SpriteBatch spriteBatch)
        {
            if (String.IsNullOrEmpty(titleString))
            {
                return;
            }

            Rectangle safeArea = ScreenManager.TitleSafeArea;
            spriteBatch.DrawStringCentered(ScreenManager.Font, titleString,
                new Vector2(safeArea.Center.X, safeArea.Top + ScreenManager.Font.LineSpacing / 2),
                Color.White * (TransitionAlpha / 255f));
        }

        /// <summary>
        /// Fills a rectangle with a colour, faded with the screen, inside a Begin/End.
        /// </summary>
        public void DrawTranslucentBackground(SpriteBatch spriteBatch, Rectangle rectangle, Color colour)
        {
            spriteBatch.Draw(ScreenManager.BlankTexture, rectangle, colour * (TransitionAlpha / 255f));
        }
    }
}
