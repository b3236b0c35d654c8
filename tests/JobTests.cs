/*
 * Plays the game from outside through TestGame: each test starts a game and drives it with key
 * presses, waits and single frames. It then checks the focused screen, the screen stack, printed
 * console text, save files, and private fields read by reflection. Guide message boxes print to
 * the console and answer at once with their focused button, so prompts are checked in the Printed
 * text. Scores written into the objects returned by PlayerData.GetPlayerData and
 * HighScoreData.GetHighScoreData show up in the game's screens, so tests put scores there before a
 * screen reads them. To check what was saved, a test starts a second game on the same storage
 * folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chopin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static PictureSlider.Tests.TestGame;

namespace PictureSlider.Tests
{
    /// <summary>
    /// One test for each job of the game (../shared/JOBS.md), played through the game's screens.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Sign-in gives player One the operating system's user name as gamertag, and the player's
        /// settings are read from a save file of that name.
        /// </summary>
        static readonly string PlayerFile = Environment.UserName + ".sav";

        static string[] Entries(MenuScreen menu)
        {
            return menu.MenuEntries.Select(entry => entry.Text).ToArray();
        }

        static object Thumbnail(int index)
        {
            // Reads the picture selection screen's private static thumbnail list by reflection;
            // the index is the position in the carousel.
            return ((IList)StaticField(typeof(PictureSelectionScreen), "thumbnails"))[index];
        }

        static object Prop(object target, string name)
        {
            // Reads a public property by name through reflection, for objects held only as object.
            return target.GetType().GetProperty(name).GetValue(target);
        }

        [Fact]
        public void Job01_Start_LogoLeavesAfterThreeAndAHalfSecondsOrOnSelect()
        {
            using (TestGame game = Start())
            {
                // The game runs at 1280 x 720.
                Assert.Equal(new Point(1280, 720), new Point(game.GraphicsDevice.Viewport.Width, game.GraphicsDevice.Viewport.Height));
                LogoScreen logo = Assert.IsType<LogoScreen>(game.Focused);
                // At 3.4 seconds the logo is still up. 0.2 seconds later, past 3.5, it has begun
                // to leave, and the title screen follows.
                game.Wait(3.4);
                Assert.False(logo.IsExiting);
                game.Wait(0.2);
                Assert.True(logo.IsExiting);
                game.WaitFor<TitleScreen>();
            }
            using (TestGame game = Start())
            {
                LogoScreen logo = (LogoScreen)game.Focused;
                game.Wait(1);
                // In a second game, Enter pressed one second in makes the logo leave early.
                game.Press(Keys.Enter);
                Assert.True(logo.IsExiting);
            }
        }

        [Fact]
        public void Job02_Title_SignInLoadAndAskAboutSharingOnce_OrGoOnWithoutSaving()
        {
            string storage;
            using (TestGame game = Start())
            {
                game.WaitFor<LogoScreen>();
                game.Press(Keys.Escape);
                TitleScreen title = game.WaitFor<TitleScreen>();
                // Enter on the title asks the player to sign in. Two frames later the question has
                // been printed and player One is signed in under the user's name, while the title
                // keeps focus.
                game.Press(Keys.Enter);
                game.Step(2);
                Assert.Contains("Sign in?", game.Printed.ToString());
                Assert.Equal(Environment.UserName, Gamer.SignedInGamers[PlayerIndex.One].Gamertag);
                Assert.Same(title, game.Focused);

                // The second Enter goes through a SaveLoadScreen on the way to the main menu,
                // which player One controls, over a background screen.
                game.Press(Keys.Enter);
                Assert.Contains(game.Screens, screen => screen is SaveLoadScreen);
                MainMenuScreen menu = game.WaitFor<MainMenuScreen>();
                Assert.Equal(PlayerIndex.One, menu.ControllingPlayer);
                Assert.IsType<BackgroundScreen>(game.Screens[0]);
                // The sharing question is asked on this first run, and its answer, true, is
                // already in the player's save file.
                Assert.Contains("Share High Scores?", game.Printed.ToString());
                Assert.Contains("<ShareHighScoresOnline>true</ShareHighScoresOnline>", File.ReadAllText(game.SavedFile(PlayerFile)));
                storage = game.StorageFolder;
            }
            // A second game on the same storage folder finds that save and does not ask again.
            using (TestGame game = Start(storage))
            {
                game.ToMainMenu();
                Assert.DoesNotContain("Share High Scores?", game.Printed.ToString());
            }
            using (TestGame game = Start())
            {
                // Player Two presses, is asked, and presses again without signing in.
                Assert.Equal(PlayerIndex.Two, game.ToMainMenu(signIn: false).ControllingPlayer);
                // Without sign-in the title's folder is never created, so nothing was saved.
                Assert.False(Directory.Exists(Path.Combine(game.StorageFolder, Resources.TitleName)));
            }
        }

        [Fact]
        public void Job03_MainMenu_SelectionWrapsAndExitAsksFirst()
        {
            using (TestGame game = Start())
            {
                MainMenuScreen menu = game.ToMainMenu();
                // In trial mode the menu includes Buy Game.
                Assert.Equal(new[] { "Play Game", "Options", "Credits", "Buy Game", "Exit" }, Entries(menu));

                // Up from the first entry wraps round to Exit.
                game.Press(Keys.Up);
                Assert.Equal("Exit", menu.SelectedMenuEntry.Text);
                game.Press(Keys.Enter);
                MessageBoxScreen box = game.WaitFor<MessageBoxScreen>();
                // Exit asks before quitting; Escape declines and leaves the menu focused on Exit.
                Assert.Equal("Are you sure you want to exit?", Field<string>(box, "message"));
                game.Press(Keys.Escape);
                Assert.Same(menu, game.Focused);
                Assert.Equal("Exit", menu.SelectedMenuEntry.Text);

                bool exited = false;
                game.Exiting += (sender, e) => exited = true;
                // Escape on the main menu also asks to exit; accepting raises the game's Exiting
                // event on the next frame.
                game.Press(Keys.Escape);
                game.WaitFor<MessageBoxScreen>();
                game.Press(Keys.Enter);
                game.RunOneFrame();
                Assert.True(exited);
            }
        }

        [Fact]
        public void Job04_PictureSelection_CarouselShiftsWrapsAndLocksInTrial()
        {
            using (TestGame game = Start())
            {
                game.ToMainMenu();
                // Fog is given move records at sizes 3 and 7 before the screen opens, so its
                // thumbnail shows a percentage.
                PlayerData player = PlayerData.GetPlayerData(game, PlayerIndex.One);
                player.BestMoves[new PictureIndex("Fog", 3)] = 30;
                player.BestMoves[new PictureIndex("Fog", 7)] = 300;
                game.Press(Keys.Enter);
                game.WaitFor<PictureSelectionScreen>();
                Assert.Contains("Trial Version Notice", game.Printed.ToString());
                // Only three of the 48 thumbnails are open in trial, and they come in this order.
                Assert.Equal(new[] { "Fountains", "Gazebo", "Fog" }, Enumerable.Range(0, 48)
                    .Where(i => !(bool)Prop(Thumbnail(i), "FullVersionOnly"))
                    .Select(i => ((Picture)Prop(Thumbnail(i), "Picture")).Name));
                Assert.Equal("0%", Prop(Thumbnail(0), "PercentCompleteString"));
                // The last thumbnail's 40% matches Fog's two records out of the five sizes, 3 to
                // 7.
                Assert.Equal("40%", Prop(Thumbnail(47), "PercentCompleteString"));

                // At most one shift every half second; left from the first wraps to the last.
                game.Wait(0.5);
                // Two presses in one go give a single shift, from 0 back round to 47.
                game.Press(Keys.Left, Keys.Left);
                Assert.Equal(47, StaticField(typeof(PictureSelectionScreen), "selectedPictureIndex"));
                float center = game.ScreenManager.ScreenCenter.X;
                // Thumbnails sit 100 units apart around the screen centre, counting round the
                // wrap. With 47 chosen, 0 is one step right (+100), 46 one step left (-100), and 3
                // four steps right (+400) and still visible; 4, one step further, is hidden.
                Assert.Equal(center + 100, Field<Vector2>(Thumbnail(0), "DesiredPosition").X);
                Assert.Equal(center - 100, Field<Vector2>(Thumbnail(46), "DesiredPosition").X);
                Assert.Equal(center + 400, Field<Vector2>(Thumbnail(3), "DesiredPosition").X);
                Assert.True((bool)Prop(Thumbnail(3), "Visible"));
                Assert.False((bool)Prop(Thumbnail(4), "Visible"));

                foreach (int expected in new[] { 0, 1, 2 })
                {
                    // Each half-second wait lets one Right through, walking from 47 to 0, 1 and 2.
                    game.Wait(0.5);
                    game.Press(Keys.Right);
                    Assert.Equal(expected, StaticField(typeof(PictureSelectionScreen), "selectedPictureIndex"));
                }

                // Gears is locked: the notice again, and no difficulty screen.
                game.Press(Keys.Enter);
                game.Step();
                // Splitting the printed text on the notice gives three parts, so the notice was
                // printed twice.
                Assert.Equal(2, game.Printed.ToString().Split("Trial Version Notice").Length - 1);
                Assert.IsType<PictureSelectionScreen>(game.Focused);

                // Gazebo, solved at a size meanwhile, shows 20% when the screen comes back.
                game.Wait(0.5);
                // One record out of five sizes is 20%. Because the record is set while the
                // difficulty screen is up, the check shows the percentages are worked out again
                // when the selection screen returns.
                game.Press(Keys.Left, Keys.Enter);
                game.WaitFor<NumSquareSelectionScreen>();
                player.BestMoves[new PictureIndex("Gazebo", 4)] = 40;
                game.Press(Keys.Escape);
                game.WaitFor<PictureSelectionScreen>();
                Assert.Equal("20%", Prop(Thumbnail(1), "PercentCompleteString"));
                game.Press(Keys.Escape);
                game.WaitFor<MainMenuScreen>();
            }
        }

        [Fact]
        public void Job05_Difficulty_SizeFromThreeToSevenResplitsThePicture()
        {
            using (TestGame game = Start())
            {
                game.ToPictureSelection();
                // The overall record for Fountains at 4 x 4 is filled in so the difficulty screen
                // has a time and a name to show.
                HighScoreData overall = HighScoreData.GetHighScoreData();
                overall.BestTimes[new PictureIndex("Fountains", 4)] = TimeSpan.FromSeconds(65);
                overall.BestTimeNames[new PictureIndex("Fountains", 4)] = "Ann";
                game.Press(Keys.Enter);
                NumSquareSelectionScreen screen = game.WaitFor<NumSquareSelectionScreen>();
                // After a second, the slider has spread its pieces apart.
                game.Wait(1);
                Assert.Equal(PictureSlider.SliderState.Spread, Field<PictureSlider>(screen, "pictureSlider").State);

                // Down reaches 3 x 3, the lowest size.
                game.Press(Keys.Down);
                Assert.Equal("3 x 3", Field<string>(screen, "currentPictureDivisionLabel"));
                // Five Up presses, each given two seconds to resplit, stop at 7 x 7: the fifth
                // press is past the top and leaves the size at 7.
                for (int size = 4; size <= 8; size++)
                {
                    game.Press(Keys.Up);
                    game.Wait(2);
                }
                Assert.Equal("7 x 7", Field<string>(screen, "currentPictureDivisionLabel"));
                PictureSlider slider = Field<PictureSlider>(screen, "pictureSlider");
                Assert.Equal(new Vector2(7), Field<Vector2>(slider, "numPieces"));
                Assert.Equal(PictureSlider.SliderState.Spread, slider.State);

                game.Press(Keys.Escape);
                game.WaitFor<PictureSelectionScreen>();
                game.Press(Keys.Enter);
                // On the new difficulty screen, one Up gives 4 x 4, the size recorded above.
                screen = game.WaitFor<NumSquareSelectionScreen>();
                game.Press(Keys.Up);
                game.Wait(2);
                PictureIndex index = Field<PictureIndex>(screen, "currentPictureIndex");
                Assert.Equal("Fountains", index.PictureName);
                Assert.Equal("4 x 4", Field<string>(screen, "currentPictureDivisionLabel"));
                // 65 seconds shows as 01:05, the name gets a colon after it, and a size with no
                // move record shows "--".
                Assert.Equal("01:05", overall.BestTimes.GetTimeString(index));
                Assert.Equal("Ann:", overall.BestTimeNames.GetNameString(index));
                Assert.Equal("--", overall.BestMoves.GetMoveString(index));

                game.Press(Keys.Enter);
                GameplayScreen puzzle = game.WaitFor<GameplayScreen>();
                // The puzzle starts at the chosen size, over a background screen that uses the
                // game's own background texture.
                Assert.Equal(4, Field<int>(puzzle, "sliderDivision"));
                BackgroundScreen background = (BackgroundScreen)game.Screens[game.Screens.Length - 2];
                Assert.Equal("Game/background", Field<string>(background, "textureName"));
            }
        }

        [Fact]
        public void Job06_Puzzle_ShuffleSlideSolveRecordBetterScoresAndPlayAnother()
        {
            using (TestGame game = Start())
            {
                GameplayScreen screen = game.ToPuzzle();
                PictureSlider slider = Field<PictureSlider>(screen, "pictureSlider");
                PlayerData player = PlayerData.GetPlayerData(game, PlayerIndex.One);
                HighScoreData overall = HighScoreData.GetHighScoreData();
                // The records below are for the puzzle that ToPuzzle opens, Fountains at 3 x 3.
                PictureIndex index = new PictureIndex("Fountains", 3);
                // The records are set so that the solve beats only the player's hour and the
                // overall 999 moves, not the player's 1 move or the overall 1 second.
                player.BestMoves[index] = 1;
                player.BestTimes[index] = TimeSpan.FromHours(1);
                overall.BestMoves[index] = 999;
                overall.BestMoveNames[index] = "Ann";
                overall.BestTimes[index] = TimeSpan.FromSeconds(1);
                overall.BestTimeNames[index] = "Ann";
                Assert.Equal("GameMusic", game.Music);

                // The first Enter takes out the top-left piece and leaves its place empty.
                game.Press(Keys.Enter);
                Assert.Equal(PictureSlider.SliderState.ShowMissingPiece, slider.State);
                PicturePiece[,] grid = Field<PicturePiece[,]>(slider, "pieceGrid");
                Assert.Null(grid[0, 0]);
                game.Wait(1);
                // The clock does not start before the shuffle.
                Assert.Equal(TimeSpan.Zero, Field<TimeSpan>(screen, "timeTaken"));

                // Select shuffles at once; the two-second timer then finds it shuffled already.
                game.Press(Keys.Enter);
                Assert.Equal(PictureSlider.SliderState.Started, slider.State);
                // The layout is copied now. The check 1.5 seconds later, 2.5 after the first
                // Enter, shows the two-second timer did not shuffle again, and no move is counted.
                PicturePiece[] shuffled = grid.Cast<PicturePiece>().ToArray();
                game.Wait(1.5);
                Assert.Equal(shuffled, grid.Cast<PicturePiece>());
                Assert.Equal(0, slider.MoveCount);

                InputState trigger = new InputState();
                // A pad state with the right trigger fully down, handed straight to the screen,
                // raises the hint level to 1.
                trigger.CurrentGamePadStates[0] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(0, 1),
                    new GamePadButtons(), new GamePadDPad());
                screen.HandleInput(trigger);
                Assert.Equal(1f, Field<float>(screen, "showHintLevel"));

                // One move short of solved, the puzzle keeps running.
                game.Solve(screen, movesLeftOut: 1);
                game.Wait(1);
                Assert.Equal(PictureSlider.SliderState.Started, slider.State);
                game.Solve(screen);
                game.Wait(1);
                // Solving finishes it: the missing piece returns, the music stops, and the time,
                // now above zero, stops growing.
                Assert.Equal(PictureSlider.SliderState.Finished, slider.State);
                Assert.NotNull(grid[0, 0]);
                Assert.Null(game.Music);
                TimeSpan timeTaken = Field<TimeSpan>(screen, "timeTaken");
                Assert.True(timeTaken > TimeSpan.Zero);
                game.Wait(1);
                Assert.Equal(timeTaken, Field<TimeSpan>(screen, "timeTaken"));

                // Only better values are written. The player keeps 1 move but takes the new time;
                // the overall table takes the move count with the user's name but keeps Ann's one
                // second.
                Assert.Equal(1, player.BestMoves[index]);
                Assert.Equal(timeTaken, (TimeSpan)player.BestTimes[index]);
                Assert.Equal(slider.MoveCount, overall.BestMoves[index]);
                Assert.Equal(Environment.UserName, overall.BestMoveNames[index]);
                Assert.Equal(TimeSpan.FromSeconds(1), (TimeSpan)overall.BestTimes[index]);
                Assert.Equal("Ann", overall.BestTimeNames[index]);

                // Enter on the won box goes back to picture selection, and by then the overall
                // scores are on disk in global.sav.
                MessageBoxScreen box = game.WaitFor<MessageBoxScreen>();
                Assert.Equal("You Won!  Do you want to play another puzzle?", Field<string>(box, "message"));
                game.Press(Keys.Enter);
                game.WaitFor<PictureSelectionScreen>();
                Assert.True(File.Exists(game.SavedFile("global.sav")));
            }
        }

        [Fact]
        public void Job07_Pause_OnEscapeOrALostPad_ResumeOrQuit()
        {
            using (TestGame game = Start())
            {
                GameplayScreen screen = game.ToPuzzle();
                // Two Enters show the missing piece and shuffle, which starts the clock.
                game.Press(Keys.Enter, Keys.Enter);
                game.Press(Keys.Escape);
                game.WaitFor<PauseMenuScreen>();
                // The time taken does not grow while paused, and resuming returns the same puzzle
                // screen.
                TimeSpan paused = Field<TimeSpan>(screen, "timeTaken");
                game.Wait(1);
                Assert.Equal(paused, Field<TimeSpan>(screen, "timeTaken"));
                game.Press(Keys.Enter);
                Assert.Same(screen, game.WaitFor<GameplayScreen>());

                InputState lostPad = new InputState();
                // Pad one was connected before and its current state, left at default, is not: a
                // lost controller, which pauses the game.
                lostPad.GamePadWasConnected[0] = true;
                game.Hand(lostPad);
                game.WaitFor<PauseMenuScreen>();
                // The second pause entry leaves the puzzle for the main menu.
                game.Press(Keys.Down, Keys.Enter);
                game.WaitFor<MainMenuScreen>();
            }
        }

        [Fact]
        public void Job08_Options_ShareToggles_SoundOptionsOpen_BackSaves()
        {
            using (TestGame game = Start())
            {
                game.ToMainMenu();
                // Down and Enter pick Options.
                game.Press(Keys.Down, Keys.Enter);
                OptionsMenuScreen options = game.WaitFor<OptionsMenuScreen>();
                Assert.Equal(new[] { "Share High Scores Online: True", "Sound & Music", "Back" }, Entries(options));
                // Selecting the sharing entry flips it from True to False and rewrites its label.
                game.Press(Keys.Enter);
                Assert.Equal("Share High Scores Online: False", options.MenuEntries[0].Text);

                game.Press(Keys.Down, Keys.Enter);
                game.WaitFor<SoundOptionsMenuScreen>();
                game.Press(Keys.Escape);
                game.WaitFor<OptionsMenuScreen>();
                // Backing out of Options saves the player's data with the new setting.
                game.Press(Keys.Escape);
                game.WaitFor<MainMenuScreen>();
                Assert.Contains("<ShareHighScoresOnline>false</ShareHighScoresOnline>", File.ReadAllText(game.SavedFile(PlayerFile)));
            }
        }

        [Fact]
        public void Job09_SoundOptions_VolumesStepByATenthWithinZeroAndOne()
        {
            using (TestGame game = Start())
            {
                game.ToMainMenu();
                game.Press(Keys.Down, Keys.Enter);
                game.WaitFor<OptionsMenuScreen>();
                game.Press(Keys.Down, Keys.Enter);
                SoundOptionsMenuScreen screen = game.WaitFor<SoundOptionsMenuScreen>();
                PlayerData player = PlayerData.GetPlayerData(game, PlayerIndex.One);

                // Sound starts at full volume, and Right cannot raise it past 1.
                game.Press(Keys.Right);
                Assert.Equal(1f, player.SoundVolume);
                game.Press(Keys.Left, Keys.Left, Keys.Left);
                // Three Lefts step it down to 0.7, which is also applied to the Default sound
                // category. The floats are compared to three places because tenths do not add up
                // exactly.
                Assert.Equal(0.7f, player.SoundVolume, 3);
                Assert.Equal(0.7f, game.CategoryVolume("Default"), 3);

                game.Press(Keys.Down);
                // Twelve steps of a tenth take music to 0 from any start up to 1. The sound volume
                // is left alone.
                for (int i = 0; i < 12; i++)
                {
                    game.Press(Keys.Left);
                }
                Assert.Equal(0f, player.MusicVolume);
                Assert.Equal(0f, game.CategoryVolume("Music"));
                Assert.Equal(0.7f, player.SoundVolume, 3);

                // The third entry goes back to Options.
                game.Press(Keys.Down, Keys.Enter);
                game.WaitFor<OptionsMenuScreen>();
            }
        }

        [Fact]
        public void Job10_Credits_ScrollWithTheirImageAndMusicUntilTheEndOrCancel()
        {
            using (TestGame game = Start())
            {
                game.ToMainMenu();
                // Credits is the third entry.
                game.Press(Keys.Down, Keys.Down, Keys.Enter);
                CreditsScreen credits = game.WaitFor<CreditsScreen>();
                // The credits play their own music and have loaded an image under key 1.
                Assert.Equal("CreditMusic", game.Music);
                Assert.True(Field<Dictionary<int, Microsoft.Xna.Framework.Graphics.Texture2D>>(credits, "images").ContainsKey(1));
                // The scroll is still running at 25 seconds and has ended by 45, returning to the
                // main menu and its music.
                game.Wait(25);
                Assert.Contains(credits, game.Screens);
                game.Wait(20);
                Assert.DoesNotContain(credits, game.Screens);
                game.WaitFor<MainMenuScreen>();
                Assert.Equal("MenuMusic", game.Music);

                // The menu still has Credits selected, so Enter opens them again, and Escape cuts
                // them short.
                game.Press(Keys.Enter);
                credits = game.WaitFor<CreditsScreen>();
                game.Press(Keys.Escape);
                Assert.True(credits.IsExiting);
            }
        }

        [Fact]
        public void Job11_BuyGame_MarketplaceSellsNothing_TrialEndUnlocks()
        {
            using (TestGame game = Start())
            {
                MainMenuScreen menu = game.ToMainMenu();
                // Buy Game, the fourth entry, prints that no marketplace can be reached and leaves
                // the game in trial with the same menu.
                game.Press(Keys.Down, Keys.Down, Keys.Down, Keys.Enter);
                game.Step(2);
                Assert.Contains("no marketplace", game.Printed.ToString());
                Assert.True(Guide.IsTrialMode);
                Assert.Same(menu, game.WaitFor<MainMenuScreen>());

                try
                {
                    // The flag is static and shared by every test, so the finally block turns it
                    // back on even if an assert fails.
                    Guide.SimulateTrialMode = false;
                    // A frame after trial mode ends, the main menu is rebuilt without Buy Game.
                    game.Step();
                    MainMenuScreen fullMenu = game.WaitFor<MainMenuScreen>();
                    Assert.NotSame(menu, fullMenu);
                    Assert.Equal(new[] { "Play Game", "Options", "Credits", "Exit" }, Entries(fullMenu));

                    game.Press(Keys.Enter);
                    game.WaitFor<PictureSelectionScreen>();
                    // Two Lefts, half a second apart, go from Fountains at 0 round to 46. That
                    // picture is not among the three open in trial, and it now opens the
                    // difficulty screen.
                    game.Wait(0.5);
                    game.Press(Keys.Left);
                    game.Wait(0.5);
                    game.Press(Keys.Left, Keys.Enter);
                    Assert.Equal("Flower", Field<Picture>(game.WaitFor<NumSquareSelectionScreen>(), "picture").Name);
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            }
        }

        [Fact]
        public void Job12_SavedData_ScoresAndPlayerDataComeBackAtTheNextStart()
        {
            string storage;
            int moves;
            TimeSpan timeTaken;
            using (TestGame game = Start())
            {
                GameplayScreen screen = game.ToPuzzle();
                // Music volume is set to 0.3 so the next start can show it was saved.
                PlayerData.GetPlayerData(game, PlayerIndex.One).MusicVolume = 0.3f;
                game.Press(Keys.Enter);
                // Waiting 2.1 seconds after the first Enter lets the two-second timer do the
                // shuffle instead of a second Enter.
                game.Wait(2.1);
                game.Solve(screen);
                game.WaitFor<MessageBoxScreen>();
                // Escape declines another puzzle and returns to the main menu, with the overall
                // scores already on disk.
                game.Press(Keys.Escape);
                game.WaitFor<MainMenuScreen>();
                Assert.Contains("<BestMoves>", File.ReadAllText(game.SavedFile("global.sav")));
                moves = Field<PictureSlider>(screen, "pictureSlider").MoveCount;
                timeTaken = Field<TimeSpan>(screen, "timeTaken");
                storage = game.StorageFolder;
            }
            // A second game on the same storage folder reads back the player's and overall records
            // and the music volume, with the user's name on the overall time.
            using (TestGame game = Start(storage))
            {
                game.ToMainMenu();
                PictureIndex index = new PictureIndex("Fountains", 3);
                PlayerData player = PlayerData.GetPlayerData(game, PlayerIndex.One);
                HighScoreData overall = HighScoreData.GetHighScoreData();
                Assert.Equal(moves, player.BestMoves[index]);
                Assert.Equal(timeTaken, (TimeSpan)player.BestTimes[index]);
                Assert.Equal(moves, overall.BestMoves[index]);
                Assert.Equal(timeTaken, (TimeSpan)overall.BestTimes[index]);
                Assert.Equal(Environment.UserName, overall.BestTimeNames[index]);
                Assert.Equal(0.3f, game.CategoryVolume("Music"));
            }
        }

        [Fact]
        public void Job13_SignOut_DropsThePlayersData_RestartsOnlyForTheControllingPlayer()
        {
            using (TestGame game = Start())
            {
                game.ToMainMenu();
                // A second sign-in takes the first free index, Two.
                Guide.ShowSignIn(1, false);
                PlayerData second = PlayerData.GetPlayerData(game, PlayerIndex.Two);
                Gamer.SignedInGamers[PlayerIndex.Two].SignOut();
                // Player Two is not the controlling player, so signing out only replaces its data
                // and the menu keeps focus.
                game.Step();
                Assert.NotSame(second, PlayerData.GetPlayerData(game, PlayerIndex.Two));
                Assert.IsType<MainMenuScreen>(game.Focused);

                PlayerData first = PlayerData.GetPlayerData(game, PlayerIndex.One);
                // Signing out player One, who controls the game, shows a restart box over a title
                // screen and replaces One's data; Enter lands on the title.
                Gamer.SignedInGamers[PlayerIndex.One].SignOut();
                MessageBoxScreen box = game.WaitFor<MessageBoxScreen>();
                Assert.Equal("Restarting due to player sign out.", Field<string>(box, "message"));
                Assert.IsType<TitleScreen>(game.Screens[game.Screens.Length - 2]);
                Assert.NotSame(first, PlayerData.GetPlayerData(game, PlayerIndex.One));
                game.Press(Keys.Enter);
                game.WaitFor<TitleScreen>();
            }
        }

        [Fact]
        public void Job14_SoundsAndMusic_FollowTheMenusAndThePuzzle()
        {
            using (TestGame game = Start())
            {
                game.ToMainMenu();
                Assert.Equal("MenuMusic", game.Music);
                List<string> heard = new List<string>();
                foreach (string name in new[] { "StandardEvents.MenuMove", "StandardEvents.MenuSelect",
                    "StandardEvents.MenuBack", Events.PuzzleShuffled, Events.PuzzlePieceMoved })
                {
                    // A handler is registered on each sound event to record the order in which
                    // they are raised.
                    game.GetService<EventingComponent>().RegisterForEvent(name, (sender, e) => heard.Add(name));
                }

                // Down and Up are two moves and Enter a select. Enter on the picture selection is
                // a second select, and Escape on the difficulty screen one back.
                game.Press(Keys.Down, Keys.Up, Keys.Enter);
                game.WaitFor<PictureSelectionScreen>();
                Assert.Equal("MenuMusic", game.Music);
                game.Press(Keys.Enter);
                game.WaitFor<NumSquareSelectionScreen>();
                game.Press(Keys.Escape);
                Assert.Equal(new[] { "StandardEvents.MenuMove", "StandardEvents.MenuMove", "StandardEvents.MenuSelect",
                    "StandardEvents.MenuSelect", "StandardEvents.MenuBack" }, heard);

                game.WaitFor<PictureSelectionScreen>();
                game.Press(Keys.Enter);
                game.WaitFor<NumSquareSelectionScreen>();
                game.Press(Keys.Enter);
                GameplayScreen screen = game.WaitFor<GameplayScreen>();
                Assert.Equal("GameMusic", game.Music);
                heard.Clear();
                // Showing the missing piece and shuffling raise one shuffled event and no
                // piece-moved event.
                game.Press(Keys.Enter, Keys.Enter);
                Assert.Equal(new[] { Events.PuzzleShuffled }, heard);
                // Each arrow is followed by a one-second wait. The moved events must equal the
                // move count, and at least one arrow must have moved a piece.
                foreach (Keys key in new[] { Keys.Up, Keys.Down, Keys.Left, Keys.Right })
                {
                    game.Press(key);
                    game.Wait(1);
                }
                Assert.Equal(Field<PictureSlider>(screen, "pictureSlider").MoveCount, heard.Count(name => name == Events.PuzzlePieceMoved));
                Assert.Contains(Events.PuzzlePieceMoved, heard);
            }
        }
    }
}
