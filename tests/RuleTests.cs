/*
 * Checks the puzzle's rules with three xUnit tests. In the first, a started test game supplies
 * content and the eventing service for a 3x3 slider, which is shuffled and then driven by keyboard
 * input. In the second, a single piece is spread out and brought back. In the third, the three
 * high-score tables are read before and after they are filled, under picture-and-size keys.
 * Private state, such as the gap's cell and a piece's draw position, is read through TestGame's
 * reflection helper Field, so these tests depend on those field names.
 */
using System;
using Chopin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static PictureSlider.Tests.TestGame;

namespace PictureSlider.Tests
{
    /// <summary>
    /// The rules of the puzzle and the score tables that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void PictureSlider_MovesOnlyIntoTheGapOnePerPressNoneOffTheBoard_CountClearedByShuffle()
        {
            using (TestGame game = Start())
            {
                PictureSlider slider = new PictureSlider(Vector2.Zero, new Vector2(3), game.GetService<EventingComponent>());
                slider.Load(game.Content.Load<Texture2D>("Pictures\\fountains"));
                slider.ShowMissingPiece();
                slider.Shuffle();
                Assert.Equal(0, slider.MoveCount);
                Assert.Equal(PictureSlider.SliderState.Started, slider.State);

                HumanController controller = new HumanController { ControllingPlayer = PlayerIndex.One };
                // Each input is followed by twenty updates of 0.05 s, one second in all, so the
                // pieces have time to move before the next input.
                Action<InputState> hand = input =>
                {
                    controller.Input = input;
                    slider.HandleInput(controller);
                    for (int i = 0; i < 20; i++)
                    {
                        slider.Update(0.05f);
                    }
                };
                Func<Vector2> gap = () => Field<Vector2>(slider, "blankSpot");

                // Down slides the piece above the gap down, so the gap goes up to the top row.
                hand(new InputState());
                // Each pass presses Down and then releases it, because a held key moves nothing;
                // the loop ends once the gap reaches row 0.
                while (gap().Y > 0)
                {
                    int count = slider.MoveCount;
                    Vector2 before = gap();
                    hand(KeyInput(Keys.Down));
                    hand(new InputState());
                    Assert.Equal(count + 1, slider.MoveCount);
                    // The gap rises by exactly one row, for example from (1, 2) to (1, 1).
                    Assert.Equal(before - Vector2.UnitY, gap());
                }

                // No piece above the top row: nothing moves.
                hand(KeyInput(Keys.Down));
                hand(new InputState());
                Assert.Equal(0, gap().Y);

                // A second press with no release in between moves nothing.
                int moves = slider.MoveCount;
                // Up moves the gap down a row: the first press moves it, the repeat while still
                // held does not, and after a release the next press moves it again, leaving it on
                // row 2.
                hand(KeyInput(Keys.Up));
                hand(KeyInput(Keys.Up));
                Assert.Equal(moves + 1, slider.MoveCount);
                hand(new InputState());
                hand(KeyInput(Keys.Up));
                Assert.Equal(moves + 2, slider.MoveCount);
                Assert.Equal(2, gap().Y);
            }
        }

        [Fact]
        public void PicturePiece_SpreadsByItsColumnAndRowThenComesHome()
        {
            // A piece that starts at its own cell counts as in place before any update.
            PicturePiece piece = new PicturePiece(new Vector2(2, 1), new Vector2(64, 64), new Vector2(100, 100));
            Assert.True(piece.InCorrectPosition);

            piece.Spread = true;
            for (int i = 0; i < 40; i++)
            {
                piece.Update(0.05f);
            }
            // The expected point is the origin (100, 100) plus column 2 × 64 + 2 × 10 across and
            // row 1 × 64 + 10 down.
            Assert.Equal(new Vector2(100 + 128 + 20, 100 + 64 + 10), Field<Vector2>(piece, "drawPosition"));
            Assert.False(piece.InCorrectPosition);

            piece.Spread = false;
            for (int i = 0; i < 40; i++)
            {
                piece.Update(0.05f);
            }
            Assert.True(piece.InCorrectPosition);
        }

        [Fact]
        public void HighScoreDictionaries_ShowPlaceholdersOrScores_KeyedByPictureAndSize()
        {
            HighScoreTimeDictionary times = new HighScoreTimeDictionary();
            HighScoreMovesDictionary moves = new HighScoreMovesDictionary();
            HighScoreNameDictionary names = new HighScoreNameDictionary();
            PictureIndex goat = new PictureIndex("Goat", 3);
            // With nothing stored, each table returns its placeholder text.
            Assert.Equal("--:--", times.GetTimeString(goat));
            Assert.Equal("--", moves.GetMoveString(goat));
            Assert.Equal("(Unknown):", names.GetNameString(goat));

            times[goat] = new TimeSpan(1, 15, 5);
            moves[goat] = 42;
            names[goat] = "Ann";
            // One hour, fifteen minutes and five seconds shows as 75:05, so the hours are folded
            // into minutes. A fresh key with equal values finds the stored entry, while a
            // different size or picture does not.
            Assert.Equal("75:05", times.GetTimeString(new PictureIndex("Goat", 3)));
            Assert.Equal("42", moves.GetMoveString(new PictureIndex("Goat", 3)));
            Assert.Equal("Ann:", names.GetNameString(new PictureIndex("Goat", 3)));
            Assert.Equal("--:--", times.GetTimeString(new PictureIndex("Goat", 4)));
            Assert.Equal("--", moves.GetMoveString(new PictureIndex("Gears", 3)));
        }
    }
}
