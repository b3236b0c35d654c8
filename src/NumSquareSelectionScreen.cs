/*
 * Lets the player choose how many rows and columns the selected picture is cut into, from 3 to 7.
 * It shows a live preview alongside the stored personal and overall best times and move counts for
 * that size. LoadContent builds a PictureSlider preview and registers a trigger that spreads its
 * pieces once the screen is Active. Up and down input changes the size only while no preview piece
 * is moving, and each change chains two triggers: one unspreads the old preview, then the next
 * rebuilds it at the new size and spreads it. Select pushes a background and a GameplayScreen with
 * the chosen size, and cancel exits.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Chopin;

namespace PictureSlider
{
    /// <summary>
    /// This is a general screen for selecting the number of squares the picture that was chosen 
    /// should be divided by. This lets a user choose a dificulty.
    /// </summary>
    class NumSquareSelectionScreen : GameScreen
    {
        // This defines the number of squares we always start with
        const int MIN_SQUARES = 3;
        /// <summary>
        /// Together with MIN_SQUARES this allows five sizes, from 3 x 3 to 7 x 7.
        /// </summary>
        const int MAX_SQUARES = 7;
        /// <summary>
        /// Game service that runs condition/action triggers. Every trigger added here is tagged
        /// with this screen, so UnloadContent can remove them.
        /// </summary>
        TriggersComponent triggersComponent;

        /// <summary>
        /// Created on the first LoadContent and unloaded in UnloadContent.
        /// </summary>
        ContentManager content;
        SpriteFont gameFont;
        
        /// <summary>
        /// Replaced with a new instance by SetupPictureSlider each time the size changes.
        /// </summary>
        PictureSlider pictureSlider;

        Picture picture;
        PlayerData playerData;
        HighScoreData highScoreData;

        int currentSize = MIN_SQUARES;
        /// <summary>
        /// Key for both the personal and the overall record lookups in Draw. Its SliderDivision is
        /// updated in place whenever the size changes.
        /// </summary>
        PictureIndex currentPictureIndex;
        Vector2 pictureOrigin;
        Vector2 dividedPictureSize;
        /// <summary>
        /// Gap width added to each picture dimension, one GAP_SIZE per square along that side.
        /// </summary>
        float gapTotal;

        string currentPictureDivisionLabel;

        /// <summary>
        /// Constructor.
        /// </summary>
        public NumSquareSelectionScreen(Picture picture)
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            this.picture = picture;

            // Starts at MIN_SQUARES because currentSize starts there.
            currentPictureIndex = new PictureIndex(this.picture.Name, currentSize);
            UpdateCurrentPictureDivisionLabel();
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();

            // The null check keeps one content manager across repeated LoadContent calls.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            gameFont = content.Load<SpriteFont>("Game/gamefont");

            triggersComponent = ScreenManager.Game.GetService<TriggersComponent>();
            // The cast needs a controlling player, because converting a null PlayerIndex? throws.
            playerData = PlayerData.GetPlayerData(ScreenManager.Game, (PlayerIndex)ControllingPlayer);
            highScoreData = HighScoreData.GetHighScoreData();

            titleString = "Select your dificulty";
            ControlsText = "[A] Select    [B] Cancel     [LSV] Change Difficulty";

            SetupPictureSlider();
            
            // Spreads the first preview once the condition holds. This needs pictureSlider, so it
            // must come after SetupPictureSlider.
            triggersComponent.AddTrigger(
                new Trigger()
                {
                    Tag = this,
                    Condition = () => ScreenState.Active == ScreenState,
                    Action = pictureSlider.SpreadPieces
                });
            // Resetting elapsed time keeps the loading time from appearing as one long frame in
            // the next Update.
            ScreenManager.Game.ResetElapsedTime();
        }

        private void SetupPictureSlider()
        {
            // For example, at size 4 the gap total is 4 x GAP_SIZE and is added to both picture
            // dimensions. The origin centres that enlarged block, then shifts it 150 right and 40
            // down, which leaves room for the text column drawn at the left.
            gapTotal = PicturePiece.GAP_SIZE * currentSize;
            dividedPictureSize = picture.Size + new Vector2(gapTotal, gapTotal);
            pictureOrigin = ScreenManager.ScreenCenter - dividedPictureSize / 2;
            pictureOrigin.Y += 40;
            pictureOrigin.X += 150;
            // The grid is currentSize by currentSize, and the preview raises its events through
            // the shared eventing component.
            pictureSlider = new PictureSlider(pictureOrigin,
                                              new Vector2(currentSize, currentSize),
                                              ScreenManager.Game.GetService<EventingComponent>());
            // Must follow construction, because the slider cuts its pieces from this texture.
            pictureSlider.Load(picture.Texture);
            
        }

        public override void UnloadContent()
        {
            // Removing by tag drops any spread or rebuild triggers still pending, so none can act
            // on this screen after it unloads.
            triggersComponent.RemoveTriggersWithTag(this);
            content.Unload();
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The preview animates only while the screen is active, stepped in seconds.
            if (IsActive)
            {
                pictureSlider.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            }
        }

        public override void HandleInput(InputState input)
        {
            PlayerIndex player;
            // Cancel is checked first, then select, and only then a size change.
            if (input.IsMenuCancel(ControllingPlayer, out player))
            {
                ScreenManager.Game.GetService<EventingComponent>().TriggerEvent("StandardEvents.MenuBack");
                ExitScreen();
            }
            else if (input.IsMenuSelect(ControllingPlayer, out player))
            {
                ScreenManager.Game.GetService<EventingComponent>().TriggerEvent("StandardEvents.MenuSelect");
                // This screen is not exited; the background and gameplay screens are added on top
                // of it.
                ScreenManager.AddScreen(new BackgroundScreen("Game/background", null), ControllingPlayer);
                // We're goign to let the GameplayScreen handle re-setting the number of squares...
                ScreenManager.AddScreen(new GameplayScreen(picture, currentSize), ControllingPlayer);
            }
            else if (!pictureSlider.AnyPiecesMoving)
            {
                // Size changes are read only while no preview piece is moving.
                if (input.IsMenuUp(ControllingPlayer))
                {
                    // Input past either end is ignored, so pressing up at 7 changes nothing.
                    if (MAX_SQUARES > currentSize)
                    {
                        currentSize++;
                        ChangePieceSlider();
                    }
                }
                else if (input.IsMenuDown(ControllingPlayer))
                {
                    if (MIN_SQUARES < currentSize)
                    {
                        currentSize--;
                        ChangePieceSlider();
                    }
                }
            }
        }

        private void ChangePieceSlider()
        {
            // Plays the move cue, then updates the key and label at once so Draw shows the new
            // size's records straight away. The preview itself is rebuilt in two waiting steps, so
            // the swap never happens mid-animation.
            ScreenManager.Game.GetService<EventingComponent>().TriggerEvent("StandardEvents.MenuMove");
            // Update the picture index and the label...
            currentPictureIndex.SliderDivision = currentSize;
            UpdateCurrentPictureDivisionLabel();
            
            // We gotta make sure they finish spreading first
            triggersComponent.AddTrigger(
                new Trigger()
                {
                    Tag = this,
                    Condition = () => !pictureSlider.AnyPiecesMoving,
                    Action = () =>
                    {
                        pictureSlider.UnSpreadPieces();
                        // Then we'll add a trigger to redo the piece slider
                        triggersComponent.AddTrigger(
                        new Trigger()
                        {
                            Tag = this,
                            Condition = () => !pictureSlider.AnyPiecesMoving,
                            Action = () =>
                            {
                                // SetupPictureSlider reads currentSize when this trigger runs, not
                                // when it was queued.
                                SetupPictureSlider(); pictureSlider.SpreadPieces();
                            }
                        });
                    }
                });
        }

        private void UpdateCurrentPictureDivisionLabel()
        {
            // Both placeholders use the same argument, so 5 gives "5 x 5".
            currentPictureDivisionLabel = String.Format("{0} x {0}", currentSize);
            
        }
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin();

            Rectangle titleSafeArea = ScreenManager.TitleSafeArea;

            // The panel has a fixed size of 950 by 550 at y = 80, and its left edge follows the
            // title safe area.
            DrawTranslucentBackground(spriteBatch,
                new Rectangle(titleSafeArea.Left, 80, 950, 550),
                ScreenManager.BackgroundSquareColor);

            DrawScreenTitle(spriteBatch);

            pictureSlider.Draw(spriteBatch, 1 - TransitionPosition);

            // The two label lines sit at y and y + LineSpacing. The overall record's name and
            // value are drawn one line lower, at y + 2 LineSpacing.
            const string pbString = "Personal Best:\nOverall Best\n";
            float nameLabelX = titleSafeArea.Left + 25;
            float playerBestLabelX = nameLabelX+300;
            float y;

            // The gold text fades with the screen's transition alpha.
            Color textColor = new Color(Color.Gold, TransitionAlpha);

            y = 150;
            spriteBatch.DrawString(gameFont,
                currentPictureIndex.PictureName,
                new Vector2(nameLabelX, y),
                textColor);

            y += gameFont.LineSpacing;

            spriteBatch.DrawString(gameFont,
                currentPictureDivisionLabel,
                new Vector2(nameLabelX, y),
                textColor);

            y += gameFont.LineSpacing;
            y += gameFont.LineSpacing;

            spriteBatch.DrawString(gameFont,
                "Time",
                new Vector2(nameLabelX, y),
                textColor);

            y += gameFont.LineSpacing;

            spriteBatch.DrawString(gameFont,
                pbString,
                new Vector2(nameLabelX, y),
                textColor);

            // The holder's name goes under the "Overall Best" label in the left column, level with
            // the overall value drawn in the right column.
            float nameY = y + gameFont.LineSpacing*2;
            spriteBatch.DrawString(gameFont,
                highScoreData.BestTimeNames.GetNameString(currentPictureIndex),
                new Vector2(nameLabelX, nameY),
                textColor);

            // The personal best is drawn level with the first label line, in the column 300 pixels
            // to the right.
            playerData.BestTimes.DisplayTime(gameFont, spriteBatch, currentPictureIndex,
                new Vector2(playerBestLabelX, y), textColor);
            
            y += gameFont.LineSpacing*2;
            highScoreData.BestTimes.DisplayTime(gameFont, spriteBatch, currentPictureIndex,
                new Vector2(playerBestLabelX, y), textColor);
            
            // The Moves section starts after a fixed 100-pixel gap rather than a number of line
            // heights.
            y += 100;

            spriteBatch.DrawString(gameFont,
                "Moves",
                new Vector2(nameLabelX, y),
                textColor);

            y += gameFont.LineSpacing;

            spriteBatch.DrawString(gameFont,
                pbString,
                new Vector2(nameLabelX, y),
                textColor);

            // Same layout as the time block: the name sits two lines below the labels' top line.
            nameY = y + gameFont.LineSpacing * 2;
            spriteBatch.DrawString(gameFont,
                highScoreData.BestMoveNames.GetNameString(currentPictureIndex),
                new Vector2(nameLabelX, nameY),
                textColor);

            playerData.BestMoves.DisplayMoves(gameFont, spriteBatch, currentPictureIndex,
                new Vector2(playerBestLabelX, y), textColor);

            y += gameFont.LineSpacing*2;
            highScoreData.BestMoves.DisplayMoves(gameFont, spriteBatch, currentPictureIndex,
                new Vector2(playerBestLabelX, y), textColor);
            
            // The help box shows the ControlsText set in LoadContent.
            DrawControlsHelpBox(spriteBatch);
            spriteBatch.End();
        }
    }
}
