// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices (the Xbox LIVE Guide, sign-in and
// marketplace), which MonoGame does not have. Nothing here is a real service: no dialog is drawn,
// sign-in makes a local profile named after the operating system's user, the message box answers
// with its default button at once, and the marketplace sells nothing, so the game stays in trial.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Stand-in for the component that ran the Xbox LIVE services; it does nothing more.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; internal set; }

        /// <summary>
        /// The local profiles signed in, by player index; nobody is signed in at start.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; internal set; }

        public static event EventHandler<SignedOutEventArgs> SignedOut;

        /// <summary>
        /// Signs this profile out, as a player does from the Guide. The game never calls it; tests do.
        /// </summary>
        public void SignOut()
        {
            SignedInGamers.Remove(PlayerIndex);
            if (SignedOut != null)
            {
                SignedOut(null, new SignedOutEventArgs(this));
            }
        }
    }

    public class SignedInGamerCollection
    {
        readonly SignedInGamer[] gamers = new SignedInGamer[4];

        /// <summary>
        /// The gamer signed in on that index, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }

        internal void Add(SignedInGamer gamer)
        {
            gamers[(int)gamer.PlayerIndex] = gamer;
        }

        internal void Remove(PlayerIndex index)
        {
            gamers[(int)index] = null;
        }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public static partial class Guide
    {
        /// <summary>
        /// XNA's switch for trying the trial. The stand-in marketplace never takes payment, so it
        /// starts on; only a test's own call turns it off.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        /// <summary>
        /// No Guide is ever drawn, so it is never in the way.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Signs a local profile in on the first player index that has none.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                if (Gamer.SignedInGamers[index] == null)
                {
                    Gamer.SignedInGamers.Add(new SignedInGamer { Gamertag = Environment.UserName, PlayerIndex = index });
                    Console.WriteLine("Guide: {0} signed in on player {1}.", Environment.UserName, index);
                    return;
                }
            }
        }

        /// <summary>
        /// Prints the message box and answers at once with the focused button.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("Guide message box for player {0}: {1}", player, title);
            Console.WriteLine(text);
            int number = 0;
            foreach (string button in buttons)
            {
                Console.WriteLine("  {0}{1}", number++ == focusButton ? "> " : "  ", button);
            }
            return Complete(focusButton, callback, state);
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((CompletedResult)result).Result;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Guide: no marketplace can be reached; the game stays in trial mode.");
        }

        static IAsyncResult Complete(object value, AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult { Result = value, AsyncState = state };
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        /// <summary>
        /// The answer of a Guide call that completed as soon as it was made.
        /// </summary>
        class CompletedResult : IAsyncResult
        {
            public object Result { get; set; }
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
