/*
 * Holds the string keys that name the puzzle's shuffle and piece-move events.
 */
namespace PictureSlider
{
    public static class Events
    {
        public const string PuzzleShuffled = "Events.PuzzleShuffled";
        public const string PuzzlePieceMoved = "Events.PuzzlePieceMoved";
    }
}
