using Chopin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace PictureSlider {
    /// <summary>
    /// Uchovává data pro hráče.
    /// </summary>
    public class PlayerData {
        PlayerIndex playerIndex;
        AudioCategory soundAudioCategory;
        AudioCategory musicAudioCategory;
        float soundVolume;
        float musicVolume;

        /// <summary>
        /// One slot per PlayerIndex value, so the index cast below ranges 0 to 3.
        /// </summary>
        private static PlayerData[] playerData = new PlayerData[4];

        /// <summary>
        /// Získá nebo nastaví ShareHighScoresOnline které určují zda se nejlepší výsledky ukládají online. 
        /// </summary>
        public bool ShareHighScoresOnline { get; set; }

        /// <summary>
        /// Získá or set BestTimes.
        /// </summary>
        public HighScoreTimeDictionary BestTimes { get; set; }

        /// <summary>
        /// Získá nebo nastaví BestMoves slovník.
        /// </summary>
        public HighScoreMovesDictionary BestMoves { get; set; }

        /// <summary>
        /// Získá nebo nastaví SoundVolume. SoundVolume slouží k nastavení hlasitosti.
        /// </summary>
        public float SoundVolume {
            get { return soundVolume; }
            set {
                soundVolume = value;

                // A category not found by the audio engine has a null Name; the volume is still
                // stored and applied later.
                if(soundAudioCategory.Name != null)
                    soundAudioCategory.SetVolume(value);
            }
        }

        /// <summary>
        /// Získá nebo nastaví MusicVolume.
        /// </summary>
        public float MusicVolume {
            get { return musicVolume; }
            set {
                musicVolume = value;

                if(musicAudioCategory.Name != null)
                    musicAudioCategory.SetVolume(value);
            }
        }

        /// <summary>
        /// Jméno hráče.
        /// </summary>
        public string Name {
            get { return playerIndex.GetName(); }
        }

        /// <summary>
        /// Inicializuje vše potřebné pro Player se vstupem z hry
        /// </summary>
        void Initialize(Game game, PlayerIndex playerIndex) {
            // Audio categories are not kept with the saved data, so they are looked up again after
            // every load.
            soundAudioCategory = game.GetService<AudioEngine>().GetCategory("Default");
            musicAudioCategory = game.GetService<AudioEngine>().GetCategory("Music");
            this.playerIndex = playerIndex;
        }

        /// <summary>
        /// Vytvoří nové data pro hráče a nastaví výchozí hodnoty
        /// </summary>
        public PlayerData() {
            soundVolume = 1f;
            musicVolume = 1f;
            BestTimes = new HighScoreTimeDictionary();
            BestMoves = new HighScoreMovesDictionary();
        }

        /// <summary>
        /// Vrátí PlayerData pro daného hráče ve spravedlivost dotazu jestli není null
        /// </summary>
        public static PlayerData GetPlayerData(Game game, PlayerIndex playerIndex) {
            int index = (int)playerIndex;
            if(playerData[index] == null) {
                playerData[index] = new PlayerData();
                // Created lazily with defaults when nothing was loaded for this player.
                playerData[index].Initialize(game, playerIndex);
            }
            return playerData[index];
        }

        /// <summary>
        /// Loading and saving need a signed-in gamer, because the file name comes from the
        /// gamertag.
        /// </summary>
        public static bool CanLoadAndSaveData(PlayerIndex playerIndex) {
            return playerIndex.GetSignedInGamer() != null;
        }

        public static bool LoadPlayerData(Game game, StorageDevice device, PlayerIndex playerIndex) {
            bool loaded = false;
            int index = (int)playerIndex; //Získejte integer verze playerIndex

            // The slot is overwritten even when loading fails, leaving it null so the next
            // GetPlayerData builds defaults.
            playerData[index] = StorageHelper.LoadObject<PlayerData>(device, Resources.TitleName, GetFileName(playerIndex));

            if(playerData[index] != null) {
                playerData[index].Initialize(game, playerIndex);
                // Loaded volumes were set through fields, not the properties, so they must be
                // pushed to the audio system here.
                playerData[index].SetAudioSystemVolumes();
                loaded = true;
            }

            return loaded;
        }

        private void SetAudioSystemVolumes() {
            if(soundAudioCategory.Name != null)
                soundAudioCategory.SetVolume(soundVolume);
            if(musicAudioCategory.Name != null)
                musicAudioCategory.SetVolume(musicVolume);
        }


        public static void OnSignedOutGamer(object sender, SignedOutEventArgs e) {
            int index = (int)e.Gamer.PlayerIndex;
            // Clears cached data so a different gamer on the same controller does not inherit
            // these settings.
            playerData[index] = null;
        }

        internal void Save(StorageDevice device) {
            StorageHelper.SaveObject(device, Resources.TitleName, GetFileName(playerIndex), this);
        }

        private static string GetFileName(PlayerIndex playerIndex) {
            // One file per gamertag, so data follows the gamer rather than the controller slot.
            return string.Format("{0}.sav", playerIndex.GetSignedInGamer().Gamertag);
        }
    }
}
