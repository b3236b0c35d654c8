using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Chopin
{
    /// <summary>
    /// An action that runs once, on the first update in which its condition holds.
    /// </summary>
    public class Trigger
    {
        /// <summary>
        /// What the trigger belongs to, so that its owner can remove it.
        /// </summary>
        public object Tag { get; set; }
        public Func<bool> Condition { get; set; }
        public Action Action { get; set; }
    }

    /// <summary>
    /// Checks the triggers each update; each one whose condition holds runs its action and is
    /// dropped.
    /// </summary>
    public class TriggersComponent : GameComponent
    {
        List<Trigger> triggers = new List<Trigger>();

        public TriggersComponent(Game game)
            : base(game)
        {
        }

        public void AddTrigger(Trigger trigger)
        {
            triggers.Add(trigger);
        }

        public void RemoveTriggersWithTag(object tag)
        {
            triggers.RemoveAll(trigger => trigger.Tag == tag);
        }

        public override void Update(GameTime gameTime)
        {
            // Actions may add and remove triggers, so the loop works on a copy; a trigger added
            // now is first checked in the next update.
            foreach (Trigger trigger in triggers.ToArray())
            {
                if (triggers.Contains(trigger) && trigger.Condition())
                {
                    triggers.Remove(trigger);
                    trigger.Action();
                }
            }

            base.Update(gameTime);
        }
    }
}
