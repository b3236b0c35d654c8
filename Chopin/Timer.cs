using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Chopin
{
    /// <summary>
    /// Runs actions once, after so many seconds of game time; the game calls Update each frame.
    /// </summary>
    public static class Timer
    {
        class PendingAction
        {
            public float SecondsLeft;
            public Action Action;
        }

        static List<PendingAction> pendingActions = new List<PendingAction>();

        public static void CreateTimer(float seconds, Action action)
        {
            pendingActions.Add(new PendingAction { SecondsLeft = seconds, Action = action });
        }

        public static void Update(GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // An action may create another timer, which starts counting in the next update.
            foreach (PendingAction pending in pendingActions.ToArray())
            {
                pending.SecondsLeft -= elapsed;
                if (pending.SecondsLeft <= 0)
                {
                    pendingActions.Remove(pending);
                    pending.Action();
                }
            }
        }
    }
}
