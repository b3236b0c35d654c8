using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Chopin;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Xunit;

// One game at a time: MonoGame and the game keep static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PictureSlider.Tests
{
    /// <summary>
    /// The game as a player starts it, stepped a frame at a time with a chosen frame time. Input
    /// is handed to the screen that has focus, as ScreenManager does with the devices.
    /// </summary>
    class TestGame : PictureSliderGame
    {
        const double FrameSeconds = 1 / 30.0;

        TimeSpan totalTime;
        TextWriter console = Console.Out;

        /// <summary>
        /// What the Guide stand-in printed.
        /// </summary>
        public StringWriter Printed = new StringWriter();

        public string StorageFolder { get; private set; }

        /// <summary>
        /// Starts a game with nobody signed in, in trial mode, saving to its own folder (or to the
        /// folder of an earlier game, to read back what it saved).
        /// </summary>
        public static TestGame Start(string storageFolder = null)
        {
            // What earlier games left behind: their timers, their sign-out handlers, signed-in
            // profiles and cached data.
            ((System.Collections.IList)StaticField(typeof(Chopin.Timer), "pendingActions")).Clear();
            typeof(SignedInGamer).GetField("SignedOut", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (Gamer.SignedInGamers[index] != null)
                {
                    Gamer.SignedInGamers[index].SignOut();
                }
            }
            SetStaticField(typeof(PlayerData), "playerData", new PlayerData[4]);
            SetStaticField(typeof(HighScoreData), "highScoreData", null);
            SetStaticField(typeof(PictureSelectionScreen), "selectedPictureIndex", 0);
            SetStaticField(typeof(PictureSelectionScreen), "shownTrialNotice", false);
            Guide.SimulateTrialMode = true;
            // Disposing a game shuts the sound system down, and SoundEffect does not know; the next
            // game needs it again.
            FieldInfo soundSystemState = typeof(SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            soundSystemState.SetValue(null, Enum.ToObject(soundSystemState.FieldType, 0));
            SoundEffect.Initialize();
            // The sounds that earlier games left in SoundEffect's pool belong to the sound system
            // that went with them, and would share the new one's source numbers: stop them while
            // nothing plays yet, and let them go.
            Type pool = typeof(SoundEffect).Assembly.GetType("Microsoft.Xna.Framework.Audio.SoundEffectInstancePool");
            foreach (string name in new[] { "_playingInstances", "_pooledInstances" })
            {
                List<SoundEffectInstance> instances = (List<SoundEffectInstance>)StaticField(pool, name);
                instances.ForEach(instance => instance.Stop());
                instances.Clear();
            }

            StorageDevice.RootPath = storageFolder ?? Path.Combine(Path.GetTempPath(), "PictureSliderTests", Guid.NewGuid().ToString());

            // The one real frame that starts the game then runs a single, short update, however
            // slow the machine; every later frame is stepped with chosen time.
            TestGame game = new TestGame { StorageFolder = StorageDevice.RootPath, IsFixedTimeStep = false };
            Console.SetOut(game.Printed);
            game.RunOneFrame();
            return game;
        }

        protected override void Dispose(bool disposing)
        {
            Console.SetOut(console);
            base.Dispose(disposing);
        }

        public ScreenManager ScreenManager
        {
            get { return Components.OfType<ScreenManager>().Single(); }
        }

        public GameScreen[] Screens
        {
            get { return ScreenManager.GetScreens(); }
        }

        /// <summary>
        /// The top screen that takes the input: coming on or on, and not leaving.
        /// </summary>
        public GameScreen Focused
        {
            get
            {
                return Screens.LastOrDefault(screen => !screen.IsExiting
                    && (screen.ScreenState == ScreenState.TransitionOn || screen.ScreenState == ScreenState.Active));
            }
        }

        /// <summary>
        /// The music cue playing, or null.
        /// </summary>
        public string Music
        {
            get
            {
                Cue music = Field<Cue>(ScreenManager, "music");
                return music != null && music.IsPlaying ? music.Name : null;
            }
        }

        public string SavedFile(string name)
        {
            return Path.Combine(StorageFolder, Resources.TitleName, name);
        }

        public float CategoryVolume(string category)
        {
            return Field<float[]>(this.GetService<AudioEngine>().GetCategory(category), "_volume")[0];
        }

        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                TimeSpan elapsed = TimeSpan.FromSeconds(FrameSeconds);
                totalTime += elapsed;
                GameTime gameTime = new GameTime(totalTime, elapsed);
                // As the game's own loop does: finished sounds go back to the pool.
                FrameworkDispatcher.Update();
                Update(gameTime);
                Draw(gameTime);
            }
        }

        public void Wait(double seconds)
        {
            Step((int)Math.Ceiling(seconds / FrameSeconds));
        }

        /// <summary>
        /// Steps until a screen of that type has focus and is fully on.
        /// </summary>
        public T WaitFor<T>(double maxSeconds = 60) where T : GameScreen
        {
            for (int i = 0; i < maxSeconds / FrameSeconds; i++)
            {
                T screen = Focused as T;
                if (screen != null && screen.ScreenState == ScreenState.Active)
                {
                    return screen;
                }
                Step();
            }
            throw new Xunit.Sdk.XunitException("No " + typeof(T).Name + " came up; the screens: "
                + String.Join(", ", Screens.Select(screen => screen.GetType().Name)));
        }

        /// <summary>
        /// Keys pressed this frame and not the last; the keyboard counts for every player.
        /// </summary>
        public static InputState KeyInput(params Keys[] keys)
        {
            InputState input = new InputState();
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                input.CurrentKeyboardStates[i] = new KeyboardState(keys);
            }
            return input;
        }

        public static InputState PadInput(PlayerIndex player, params Buttons[] buttons)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[(int)player] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(),
                new GamePadButtons(buttons.Aggregate((Buttons)0, (all, button) => all | button)), new GamePadDPad());
            input.GamePadWasConnected[(int)player] = true;
            return input;
        }

        /// <summary>
        /// Hands the input to the screen that has focus, then runs a frame.
        /// </summary>
        public void Hand(InputState input)
        {
            Focused.HandleInput(input);
            Step();
        }

        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Hand(KeyInput(key));
            }
        }

        /// <summary>
        /// Past the logo to the title, then select: signed in as player One on the keyboard, or as
        /// player Two on a pad who says no to signing in (a second press after the question).
        /// </summary>
        public MainMenuScreen ToMainMenu(bool signIn = true)
        {
            WaitFor<LogoScreen>();
            Press(Keys.Escape);
            WaitFor<TitleScreen>();
            for (int press = 0; press < 2; press++)
            {
                Hand(signIn ? KeyInput(Keys.Enter) : PadInput(PlayerIndex.Two, Buttons.A));
                Wait(0.2);
            }
            return WaitFor<MainMenuScreen>();
        }

        public PictureSelectionScreen ToPictureSelection(bool signIn = true)
        {
            ToMainMenu(signIn);
            Press(Keys.Enter);
            return WaitFor<PictureSelectionScreen>();
        }

        public GameplayScreen ToPuzzle(bool signIn = true)
        {
            ToPictureSelection(signIn);
            Press(Keys.Enter);
            WaitFor<NumSquareSelectionScreen>();
            Press(Keys.Enter);
            return WaitFor<GameplayScreen>();
        }

        /// <summary>
        /// Reads where the pieces of a 3x3 puzzle lie, finds the fewest moves home, and makes them
        /// with the arrow keys, each once the pieces have settled; all but the last few when told.
        /// </summary>
        public void Solve(GameplayScreen screen, int movesLeftOut = 0)
        {
            PictureSlider slider = Field<PictureSlider>(screen, "pictureSlider");
            List<Keys> keys = FindSolution(slider);
            foreach (Keys key in keys.Take(keys.Count - movesLeftOut))
            {
                for (int i = 0; i < 60 && !slider.PiecesAlmostInPosition; i++)
                {
                    Step();
                }
                Press(key);
            }
        }

        static List<Keys> FindSolution(PictureSlider slider)
        {
            // Each arrow key moves the gap the other way: Down slides the piece above the gap down.
            Keys[] keys = { Keys.Down, Keys.Up, Keys.Right, Keys.Left };
            int[] gapSteps = { -3, 3, -1, 1 };

            PicturePiece[,] grid = Field<PicturePiece[,]>(slider, "pieceGrid");
            int[] start = new int[9];
            for (int cell = 0; cell < 9; cell++)
            {
                PicturePiece piece = grid[cell % 3, cell / 3];
                Vector2 home = piece == null ? Vector2.Zero
                    : Field<Vector2>(piece, "positionInSource") / Field<Vector2>(piece, "sizeOfEachPiece");
                start[cell] = (int)home.X + 3 * (int)home.Y;
            }

            // Breadth first over the boards, each a string of the pieces' home cells; 0 is the gap.
            string goal = "012345678";
            Dictionary<string, KeyValuePair<string, Keys>> cameFrom = new Dictionary<string, KeyValuePair<string, Keys>>();
            Queue<string> queue = new Queue<string>();
            string first = String.Concat(start);
            cameFrom[first] = new KeyValuePair<string, Keys>(null, Keys.None);
            queue.Enqueue(first);
            while (!cameFrom.ContainsKey(goal))
            {
                string board = queue.Dequeue();
                int gap = board.IndexOf('0');
                for (int k = 0; k < 4; k++)
                {
                    int next = gap + gapSteps[k];
                    if (next < 0 || next > 8 || (Math.Abs(gapSteps[k]) == 1 && next / 3 != gap / 3))
                    {
                        continue;
                    }
                    char[] cells = board.ToCharArray();
                    cells[gap] = cells[next];
                    cells[next] = '0';
                    string moved = new string(cells);
                    if (!cameFrom.ContainsKey(moved))
                    {
                        cameFrom[moved] = new KeyValuePair<string, Keys>(board, keys[k]);
                        queue.Enqueue(moved);
                    }
                }
            }

            List<Keys> path = new List<Keys>();
            for (string board = goal; cameFrom[board].Key != null; board = cameFrom[board].Key)
            {
                path.Insert(0, cameFrom[board].Value);
            }
            return path;
        }

        public static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                {
                    return (T)field.GetValue(target);
                }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static object StaticField(Type type, string name)
        {
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        public static void SetStaticField(Type type, string name, object value)
        {
            type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }
    }
}
