/*
 * Checks the parts of the Chopin library that the game's screens depend on: save files written and
 * read back through StorageHelper, run-once triggers, the static timer list, named events, the
 * order in which a message box leaves the stack, and the loading screen's two ways of swapping
 * screens. The first five tests drive a component or static class directly with fresh GameTime
 * values. The last two start a TestGame and go through its screen manager. StorageDevice.RootPath
 * and the timer list are static, so the tests that use them set or clear them first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Chopin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;
using static PictureSlider.Tests.TestGame;

namespace PictureSlider.Tests
{
    /// <summary>
    /// The rules of the Chopin library that the jobs rest on.
    /// </summary>
    public class ChopinTests
    {
        [Fact]
        public void StorageHelper_ScoresAndPlayerDataReadBackEqual_AMissingFileIsNull()
        {
            // A fresh folder under the temp path on each run keeps this test from reading saves
            // left by another run or by the game. RootPath is static, and OpenContainer reads it
            // on each call, so every StorageDevice opens its containers here while it holds this
            // value.
            StorageDevice.RootPath = Path.Combine(Path.GetTempPath(), "PictureSliderTests", Guid.NewGuid().ToString());
            StorageDevice device = new StorageDevice();
            PictureIndex index = new PictureIndex("Goat", 4);

            HighScoreData scores = new HighScoreData();
            scores.BestTimes[index] = TimeSpan.FromSeconds(75.5);
            scores.BestTimeNames[index] = "Ann";
            scores.BestMoves[index] = 42;
            scores.BestMoveNames[index] = "Bob";
            StorageHelper.SaveObject(device, "Title", "global.sav", scores);
            HighScoreData readScores = StorageHelper.LoadObject<HighScoreData>(device, "Title", "global.sav");
            // The lookup uses a new PictureIndex with the same name and size, so keys read back
            // must match by value.
            Assert.Equal(TimeSpan.FromSeconds(75.5), (TimeSpan)readScores.BestTimes[new PictureIndex("Goat", 4)]);
            Assert.Equal("Ann", readScores.BestTimeNames[index]);
            Assert.Equal(42, readScores.BestMoves[index]);
            Assert.Equal("Bob", readScores.BestMoveNames[index]);

            PlayerData player = new PlayerData { ShareHighScoresOnline = true, SoundVolume = 0.3f, MusicVolume = 0.6f };
            player.BestTimes[index] = TimeSpan.FromMinutes(61);
            player.BestMoves[index] = 7;
            StorageHelper.SaveObject(device, "Title", "Ann.sav", player);
            PlayerData readPlayer = StorageHelper.LoadObject<PlayerData>(device, "Title", "Ann.sav");
            Assert.True(readPlayer.ShareHighScoresOnline);
            Assert.Equal(0.3f, readPlayer.SoundVolume);
            Assert.Equal(0.6f, readPlayer.MusicVolume);
            Assert.Equal(TimeSpan.FromMinutes(61), (TimeSpan)readPlayer.BestTimes[index]);
            Assert.Equal(7, readPlayer.BestMoves[index]);

            // A file that was never saved loads as null instead of throwing.
            Assert.Null(StorageHelper.LoadObject<PlayerData>(device, "Title", "Nobody.sav"));
        }

        [Fact]
        public void Triggers_RunOnceWhenTheirConditionHolds_GoByTag_AndMayAddTriggers()
        {
            TriggersComponent triggers = new TriggersComponent(null);
            bool ready = false;
            List<string> ran = new List<string>();
            triggers.AddTrigger(new Trigger
            {
                Tag = "first",
                Condition = () => ready,
                Action = () =>
                {
                    ran.Add("first");
                    // This trigger is added from inside another trigger's action while Update is
                    // running; it still runs within the three frames below.
                    triggers.AddTrigger(new Trigger { Condition = () => true, Action = () => ran.Add("added") });
                }
            });
            triggers.AddTrigger(new Trigger { Tag = "removed", Condition = () => true, Action = () => ran.Add("removed") });
            // It is removed before any Update, so it never runs even though its condition is
            // always true.
            triggers.RemoveTriggersWithTag("removed");

            triggers.Update(new GameTime());
            // With ready false, the first trigger's condition fails and nothing runs.
            Assert.Empty(ran);
            ready = true;
            for (int i = 0; i < 3; i++)
            {
                triggers.Update(new GameTime());
            }
            // Three frames in which both conditions hold still give one entry each, so a trigger
            // that has fired is not run again.
            Assert.Equal(new[] { "first", "added" }, ran);
        }

        [Fact]
        public void Timer_RunsItsActionOnceAfterItsTime_AndAnActionMayStartAnother()
        {
            ((IList)StaticField(typeof(Chopin.Timer), "pendingActions")).Clear();
            // The timer list was emptied just above because it is static and shared by every test;
            // a timer left behind would run in these Updates.
            List<string> ran = new List<string>();
            Chopin.Timer.CreateTimer(1, () =>
            {
                ran.Add("first");
                Chopin.Timer.CreateTimer(0.5f, () => ran.Add("second"));
            });
            // Each frame adds 0.4 seconds. After two frames 0.8 s is under 1 s and nothing has
            // run; the third reaches 1.2 s and runs the first action.
            GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.4));

            Chopin.Timer.Update(frame);
            Chopin.Timer.Update(frame);
            Assert.Empty(ran);
            Chopin.Timer.Update(frame);
            Assert.Equal(new[] { "first" }, ran);
            // The second timer, created inside that action, needs 0.5 s; three more frames give
            // 1.2 s, so it has run by the check.
            for (int i = 0; i < 3; i++)
            {
                Chopin.Timer.Update(frame);
            }
            Assert.Equal(new[] { "first", "second" }, ran);
        }

        [Fact]
        public void Events_CallEveryHandlerOfTheirNameInOrder()
        {
            EventingComponent events = new EventingComponent(null);
            List<string> called = new List<string>();
            events.RegisterForEvent("Menu", (sender, e) => called.Add("first"));
            events.RegisterForEvent("Menu", (sender, e) => called.Add("second"));
            events.RegisterForEvent("Other", (sender, e) => called.Add("other"));

            // Both "Menu" handlers run in the order they were registered and "Other" does not; a
            // name nobody registered for calls nothing.
            events.TriggerEvent("Menu");
            events.TriggerEvent("Nobody");
            Assert.Equal(new[] { "first", "second" }, called);
        }

        [Fact]
        public void MessageBox_IsOffTheStackBeforeItsHandlersRun()
        {
            using (TestGame game = Start())
            {
                List<bool> onStack = new List<bool>();
                MessageBoxScreen accepted = new MessageBoxScreen("Yes?");
                // The handler records whether its box is still among the screens when Accepted
                // fires; Enter accepts.
                accepted.Accepted += (sender, e) => onStack.Add(game.Screens.Contains(accepted));
                game.ScreenManager.AddScreen(accepted, null);
                game.Press(Keys.Enter);

                MessageBoxScreen cancelled = new MessageBoxScreen("No?");
                // Escape cancels, which fires Cancelled.
                cancelled.Cancelled += (sender, e) => onStack.Add(game.Screens.Contains(cancelled));
                game.ScreenManager.AddScreen(cancelled, null);
                game.Press(Keys.Escape);

                // Both false: each box is off the stack before its handler runs.
                Assert.Equal(new[] { false, false }, onStack);
            }
        }

        [Fact]
        public void LoadingScreen_KeepsTheScreensBelow_OrAddsItsScreensOnceTheyHaveGone()
        {
            using (TestGame game = Start())
            {
                MainMenuScreen menu = game.ToMainMenu();
                GameScreen background = game.Screens[0];
                BackgroundScreen kept = new BackgroundScreen("Menu\\background", null);
                // With the first flag false and the second true, the new screen goes on top while
                // the background and menu stay below.
                LoadingScreen.Load(game.ScreenManager, false, true, PlayerIndex.One, kept);
                game.Wait(1);
                Assert.Equal(new[] { background, menu, kept }, game.Screens);

                BackgroundScreen alone = new BackgroundScreen("Menu\\background", null);
                // With the flags the other way round, every existing screen is told to exit first.
                LoadingScreen.Load(game.ScreenManager, true, false, PlayerIndex.One, alone);
                game.Step();
                Assert.True(background.IsExiting);
                // After one frame the background is exiting and the new screen has not been added
                // yet. It is added only once the old screens are gone, and it takes player One as
                // its controlling player.
                Assert.DoesNotContain(alone, game.Screens);
                game.Wait(1);
                Assert.Equal(new[] { alone }, game.Screens);
                Assert.Equal(PlayerIndex.One, alone.ControllingPlayer);
            }
        }
    }
}
