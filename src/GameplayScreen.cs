/*
 * Runs one sliding-picture puzzle for the controlling player. It builds a PictureSlider for the
 * chosen picture and grid size, feeds it gamepad input and frame time, and draws it beside the
 * current, personal-best and overall-best times and move counts. Input walks the slider through
 * its states: the first A press hides a piece, and a second press or a two-second timer shuffles.
 * After that, input goes to the slider. A trigger registered in LoadContent notices the Finished
 * state, records scores and then asks whether to play again. The answer saves data where storage
 * allows and then leaves the screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using Chopin;

namespace PictureSlider
{
	class GameplayScreen : GameScreen
	{
        HumanController humanController = new HumanController();

        ContentManager content;
		SpriteFont gameFont;

        /// <summary>
        /// Pieces per side. It is passed as both the column and the row count, so the grid is
        /// always square.
        /// </summary>
        int sliderDivision;

		PictureSlider pictureSlider;
        Picture picture;
        /// <summary>
        /// Set by the first call to AskForNewPuzzle, so the four-second timer and an A press on the
        /// finished slider cannot both open the message box.
        /// </summary>
        bool askedForNewPuzzle = false;
        /// <summary>
        /// Grows only while the slider is Started and the screen is active; see Update.
        /// </summary>
        TimeSpan timeTaken = TimeSpan.Zero;

        PlayerData playerData;
        HighScoreData highScoreData;

        /// <summary>
        /// Key for every score lookup, built from the picture name and the division, so each
        /// picture keeps separate records for each grid size.
        /// </summary>
        PictureIndex pictureIndex;

        Rectangle titleSafeArea;

        /// <summary>
        /// The stronger of the two analogue triggers, read each HandleInput; Draw overlays the
        /// whole picture at this alpha once it passes 0.25.
        /// </summary>
        float showHintLevel;

		public GameplayScreen(Picture picture, int sliderDivision)
		{
			TransitionOnTime = TimeSpan.FromSeconds(1.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);

            this.picture = picture;
			this.sliderDivision = sliderDivision;

            pictureIndex = new PictureIndex(this.picture.Name, this.sliderDivision);
		}

		public override void LoadContent()
		{
            base.LoadContent();

            // Keeps an existing manager if LoadContent runs again, rather than creating a second
            // one.
            if (content == null)
				content = new ContentManager(ScreenManager.Game.Services, "Content");

			gameFont = content.Load<SpriteFont>("Game/gamefont");

            // ControllingPlayer.Value throws if the screen was added without a controlling player,
            // so this screen needs one.
            playerData = PlayerData.GetPlayerData(ScreenManager.Game, ControllingPlayer.Value);
            highScoreData = HighScoreData.GetHighScoreData();

            titleSafeArea = ScreenManager.TitleSafeArea;

			// Centres the picture on the screen, then shifts it 150 pixels right to leave room for
			// the score columns on the left.
			pictureSlider = new PictureSlider(
                ScreenManager.ScreenCenter - (picture.Size / 2) + new Vector2(150f, 0f),
				new Vector2(sliderDivision),
                ScreenManager.Game.GetService<EventingComponent>());
			pictureSlider.Load(picture.Texture);

            humanController.ControllingPlayer = ControllingPlayer;

            ControlsText = "[A] Shuffle Picture";

            // The trigger is tagged with this screen so UnloadContent can remove it by tag; its
            // action records scores, then offers a new puzzle four seconds later.
            TriggersComponent trigger = ScreenManager.Game.GetService<TriggersComponent>();
            Trigger triggerInformation = new Trigger
            {
                Tag = this,
                Condition = () => pictureSlider.State == PictureSlider.SliderState.Finished,
                Action = () =>
                {
                    RecordScores();
                    Timer.CreateTimer(4,
                        AskForNewPuzzle);
                }
            };
            trigger.AddTrigger(triggerInformation);

            MusicCueName = "GameMusic";

            // Called last so the next Update does not see the time spent loading as elapsed game
            // time.
            ScreenManager.Game.ResetElapsedTime();
		}

		public override void UnloadContent()
		{
			// Drops this screen's Finished trigger so it is not kept after the screen goes away.
			ScreenManager.Game.GetService<TriggersComponent>().RemoveTriggersWithTag(this);

            content.Unload();
            base.UnloadContent();
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus,
													   bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

			// When the screen is not active, the clock and the slider's animations both stop.
			if (IsActive)
            {
                if (pictureSlider.State == PictureSlider.SliderState.Started)
                {
                    timeTaken += gameTime.ElapsedGameTime;
                }
                pictureSlider.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
            }
		}

		public override void HandleInput(InputState input)
		{
			if (input == null)
				throw new ArgumentNullException("input");

            int playerIndex = (int)ControllingPlayer.Value;

			GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];
            showHintLevel = Math.Max(gamePadState.Triggers.Left, gamePadState.Triggers.Right);

			// Pauses when the pad is not connected now but GamePadWasConnected is set for this
			// player.
			bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[playerIndex];

			if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected || input.IsMenuCancel(ControllingPlayer))
			{
				ScreenManager.AddScreen(new PauseMenuScreen(), ControllingPlayer);
			}
            else
            {
                PlayerIndex player;

                // Beginning, ShowMissingPiece and Finished use the select button to move the flow
                // on; every other state, including Started, Spread and UnSpread, passes input to
                // the slider through humanController.
                switch (pictureSlider.State)
                {
                    case PictureSlider.SliderState.Beginning:
                        if (input.IsMenuSelect(ControllingPlayer, out player))
                        {
                            pictureSlider.ShowMissingPiece();
                            // Automatic shuffle after two seconds; the state check skips it if a
                            // second press has already shuffled, since Shuffle sets Started.
                            Timer.CreateTimer(2, () =>
                            {
                                if (pictureSlider.State == PictureSlider.SliderState.ShowMissingPiece)
                                    ShufflePictureSlider();
                            });
                        }
                        break;
                    case PictureSlider.SliderState.ShowMissingPiece:
                        if (input.IsMenuSelect(ControllingPlayer, out player))
                            ShufflePictureSlider();
                        break;
                    case PictureSlider.SliderState.Finished:
                        if (input.IsMenuSelect(ControllingPlayer, out player))
                            AskForNewPuzzle();
                        break;
                    default:
                        humanController.Input = input;
                        pictureSlider.HandleInput(humanController);
                        break;
                }
            }
        }

        private void ShufflePictureSlider()
        {
            // Replaces the shuffle prompt set in LoadContent once play begins.
            ControlsText = "[LS] or [DPAD] Move Pieces           [LT] or [RT] View Unscrambled Picture";

            pictureSlider.Shuffle();
        }

		public override void Draw(GameTime gameTime)
		{
			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			
			spriteBatch.Begin();

            // Panel behind the picture and score columns, fixed at 950 by 550 pixels from the
            // title-safe left edge, 80 pixels down.
            DrawTranslucentBackground(spriteBatch, new Rectangle(titleSafeArea.Left, 80, 950, 550), ScreenManager.BackgroundSquareColor);

			pictureSlider.Draw(spriteBatch, (1f - TransitionPosition));

            // A light touch on a trigger shows nothing. Past 0.25, the unscrambled picture is laid
            // over the pieces with the trigger pressure as alpha, so pressing harder shows it more
            // clearly.
            if (showHintLevel > 0.25f)
            {
                spriteBatch.Draw(picture.Texture, pictureSlider.DrawOrigin, null, new Color(Color.White, showHintLevel));
            }

			Color color = new Color(Color.Gold, TransitionAlpha);

            // Three labels on three lines; the current and personal-best values sit beside the
            // first two, and the overall-best value beside the line after this block.
            const string movesString = "Current:\nPersonal Best:\nOverall Best";

            float labelColumn = titleSafeArea.Left + 25;
            float valueColumn = labelColumn + 300f;

			float row = 160;

            spriteBatch.DrawString(gameFont, "Time", new Vector2(labelColumn, row), color);

			row += gameFont.LineSpacing;

            spriteBatch.DrawString(gameFont, movesString, new Vector2(labelColumn, row), color);

            // Fourth line under the heading: the name of the overall-best holder for this picture
            // and size.
            float nameRow = row + (gameFont.LineSpacing * 3);
            spriteBatch.DrawString(gameFont, highScoreData.BestTimeNames.GetNameString(pictureIndex), new Vector2(labelColumn, nameRow), color);

			// Whole minutes, then seconds, each padded to two digits. For example, 75 seconds
			// gives 01:15, and 125 minutes gives 125:00, because the width is only a minimum.
			string timeTakenString = 
				String.Format("{0,2:00}:{1,2:00}", Math.Floor(timeTaken.TotalMinutes), timeTaken.Seconds);

			// Current time, centred on valueColumn beside the Current label.
			spriteBatch.DrawStringCentered(gameFont, timeTakenString, new Vector2(valueColumn,
                row), color);

            row += gameFont.LineSpacing;

            playerData.BestTimes.DisplayTime(
                gameFont,
                spriteBatch,
                pictureIndex,
                new Vector2(valueColumn, row), color);

            // Skips two lines, past the Overall Best label, to the holder's name on the fourth line:
            // the overall best is drawn beside it, as on the difficulty screen.
            row += gameFont.LineSpacing * 2;

            highScoreData.BestTimes.DisplayTime(
                gameFont,
                spriteBatch,
                pictureIndex,
                new Vector2(valueColumn, row), color);

            // Fixed gap between the time block and the moves block.
            row += 100;

            // The moves block repeats the time layout, using move counts and BestMoveNames.
            spriteBatch.DrawString(gameFont, "Moves", new Vector2(labelColumn, row), color);

            row += gameFont.LineSpacing;

            spriteBatch.DrawString(gameFont, movesString, new Vector2(labelColumn, row), color);

            nameRow = row + (gameFont.LineSpacing * 3);
            spriteBatch.DrawString(gameFont, highScoreData.BestMoveNames.GetNameString(pictureIndex),
                new Vector2(labelColumn, nameRow), color);

			// Moves made since the shuffle, which Shuffle resets to 0.
			spriteBatch.DrawStringCentered(gameFont, String.Format("{0}", pictureSlider.MoveCount), new Vector2(valueColumn,
				row), color);

            row += gameFont.LineSpacing;

            playerData.BestMoves.DisplayMoves(
                gameFont,
                spriteBatch,
                pictureIndex,
                new Vector2(valueColumn, row), color);

            row += gameFont.LineSpacing * 2;

            highScoreData.BestMoves.DisplayMoves(
                gameFont,
                spriteBatch,
                pictureIndex,
                new Vector2(valueColumn, row), color);

            DrawControlsHelpBox(spriteBatch);

			spriteBatch.End();

			// While transitioning, darkens the whole back buffer more the further the screen is
			// from fully shown.
			if (TransitionPosition > 0)
            {
				ScreenManager.FadeBackBufferToBlack((byte)(255 - TransitionAlpha));
            }
		}

        private void RecordScores()
        {
            ScreenManager.PlayMusic(String.Empty);

            ScreenManager.Game.GetService<SoundBank>().PlayCue("SolvedPuzzle");

            // A new best needs a strictly lower value, so a tie keeps the earlier record. With a
            // best of 40 moves, finishing in 40 changes nothing, while 39 is stored. Moves and
            // times are compared separately, so one run can set either without the other.
            if (!playerData.BestMoves.ContainsKey(pictureIndex)
                || pictureSlider.MoveCount < playerData.BestMoves[pictureIndex])
            {
                playerData.BestMoves[pictureIndex] = pictureSlider.MoveCount;
            }

            if (!playerData.BestTimes.ContainsKey(pictureIndex)
                || timeTaken < playerData.BestTimes[pictureIndex])
            {
                playerData.BestTimes[pictureIndex] = timeTaken;
            }
          
            // Overall bests also store the player's name, which Draw shows under the Overall Best
            // label.
            if (!highScoreData.BestMoves.ContainsKey(pictureIndex)
                || pictureSlider.MoveCount < highScoreData.BestMoves[pictureIndex])
            {
                highScoreData.BestMoves[pictureIndex] = pictureSlider.MoveCount;
                highScoreData.BestMoveNames[pictureIndex] = playerData.Name;
            }

            if (!highScoreData.BestTimes.ContainsKey(pictureIndex)
                || timeTaken < highScoreData.BestTimes[pictureIndex])
            {
                highScoreData.BestTimes[pictureIndex] = timeTaken;
                highScoreData.BestTimeNames[pictureIndex] = playerData.Name;
            }
        }

        /// <summary>
        /// Reached both from the trigger's four-second timer and from an A press in Finished; the
        /// flag lets only the first open the dialog.
        /// </summary>
        void AskForNewPuzzle()
        {
            if (askedForNewPuzzle)
                return;

            askedForNewPuzzle = true;

            MessageBoxScreen msg =
                new MessageBoxScreen("You Won!  Do you want to play another puzzle?");

            // Either answer saves first; the answer only decides where the player goes afterwards.
            msg.Accepted += (sender, e) =>
            {
                TryToSave(wantNewPuzzle: true);
            };

            msg.Cancelled += (sender, e) =>
            {
                TryToSave(wantNewPuzzle: false);
            };

            ScreenManager.AddScreen(msg, ControllingPlayer);
        }

        void TryToSave(bool wantNewPuzzle)
        {
            // Saves through a SaveLoadScreen when storage is usable for this player and continues
            // once that screen exits; otherwise it goes straight on without saving.
            if (PlayerData.CanLoadAndSaveData(ControllingPlayer.Value))
            {
                SaveLoadScreen savingScreen =
                    new SaveLoadScreen(SaveData,
					                   "Saving",
					                   "Please do not turn off the console.",
					                   true);
                savingScreen.Exited += (sender, e) =>
                {
                    HandleExit(wantNewPuzzle);
                };
                ScreenManager.AddScreen(savingScreen, ControllingPlayer);
            }
            else
            {
                HandleExit(wantNewPuzzle);
            }
        }

        void HandleExit(bool wantNewPuzzle)
        {
            if (wantNewPuzzle)
            {
                // Exits this screen and the entries second and third from the end of the screen
                // list, which needs at least three screens in it.
                ExitScreen();
                GameScreen[] screens = ScreenManager.GetScreens();
                screens[screens.Length - 2].ExitScreen();
                screens[screens.Length - 3].ExitScreen();
            }
            else
            {
                ScreenManager.ShowMainMenu(ControllingPlayer);
            }
        }

        /// <summary>
        /// Callback for SaveLoadScreen: writes the player's records, then the shared high scores,
        /// to the same device.
        /// </summary>
        void SaveData(StorageDevice device)
        {
            playerData.Save(device);
            highScoreData.Save(device);
        }
	}
}
