/*
 * Keeps the game's high score tables: best times and best moves, each paired with a dictionary of
 * names, all held in one shared static instance. GetHighScoreData creates an empty instance on
 * first use if nothing has been loaded. LoadHighScoreData replaces the shared instance with what
 * StorageHelper reads from the save file, and Save writes an instance back to that same file.
 */
namespace PictureSlider
{
    #region Using Statements


    using Microsoft.Xna.Framework.Storage;

    using Chopin;

    #endregion

    /// <summary>
    /// Contains lists of Best Times and Best Moves.
    /// </summary>
    public class HighScoreData
    {
        #region Members

        const string FILENAME = "global.sav";

        /// <summary>
        /// Stays null until the first GetHighScoreData or LoadHighScoreData call.
        /// </summary>
        private static HighScoreData highScoreData;

        #endregion

        #region Properties

        public HighScoreTimeDictionary BestTimes
        {
            get;
            set;
        }

        public HighScoreNameDictionary BestTimeNames
        {
            get;
            set;
        }

        public HighScoreMovesDictionary BestMoves
        {
            get;
            set;
        }

        public HighScoreNameDictionary BestMoveNames
        {
            get;
            set;
        }

        #endregion

        public HighScoreData()
        {
            BestTimes = new HighScoreTimeDictionary();
            BestTimeNames = new HighScoreNameDictionary();

            BestMoves = new HighScoreMovesDictionary();
            BestMoveNames = new HighScoreNameDictionary();
        }

        public static HighScoreData GetHighScoreData()
        {
            if (highScoreData == null)
            {
                highScoreData = new HighScoreData();
            }

            return highScoreData;
        }

        public static void LoadHighScoreData(StorageDevice device)
        {
            // Replaces the shared instance outright, so references obtained earlier from
            // GetHighScoreData keep pointing at the old object.
            highScoreData = StorageHelper.LoadObject<HighScoreData>(device, Resources.TitleName, FILENAME);
        }

        public void Save(StorageDevice device)
        {
            StorageHelper.SaveObject(device, Resources.TitleName, FILENAME, this);
        }
    }
}
