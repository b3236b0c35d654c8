using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Chopin
{
    /// <summary>
    /// Named events: TriggerEvent calls every handler registered under the name, in the order they
    /// were registered.
    /// </summary>
    public class EventingComponent : GameComponent
    {
        Dictionary<string, EventHandler> handlers = new Dictionary<string, EventHandler>();

        public EventingComponent(Game game)
            : base(game)
        {
        }

        public void RegisterForEvent(string eventName, EventHandler handler)
        {
            EventHandler registered;
            handlers.TryGetValue(eventName, out registered);
            handlers[eventName] = registered + handler;
        }

        /// <summary>
        /// A name nobody registered does nothing.
        /// </summary>
        public void TriggerEvent(string eventName)
        {
            EventHandler registered;
            if (handlers.TryGetValue(eventName, out registered))
            {
                registered(this, EventArgs.Empty);
            }
        }
    }
}
