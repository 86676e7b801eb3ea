using System;
using System.Collections.Generic;

namespace PELDEBEX.Client.Framework
{
    /// <summary>
    /// Handles an event that a module supports.
    /// </summary>
    public delegate EventArgs ModuleEventHandler(string key, object sender, EventArgs e);

    /// <summary>
    /// Defines the base of the client's modules.
    /// </summary>
    public abstract class BaseClass
    {
        /// <summary>
        /// Registers the module's event handlers.
        /// </summary>
        public virtual void RegisterHandlers()
        {
        }

        /// <summary>
        /// Registers a handler for an event key.
        /// </summary>
        protected void RegisterHandler(string key, ModuleEventHandler handler)
        {
            ModuleInfoCollection.DefaultModule.AddHandler(key, handler);
        }
    }

    /// <summary>
    /// Holds the handlers that modules register, by event key.
    /// </summary>
    public sealed class ModuleInfo
    {
        public void AddHandler(string key, ModuleEventHandler handler)
        {
            ModuleEventHandler handlers;
            m_handlers.TryGetValue(key, out handlers);
            m_handlers[key] = handlers + handler;
        }

        /// <summary>
        /// Calls the handlers registered for the key; returns the last one's result.
        /// </summary>
        public EventArgs RaiseSupportedEvent(string key, object sender, EventArgs e)
        {
            ModuleEventHandler handlers;
            return m_handlers.TryGetValue(key, out handlers) ? handlers(key, sender, e) : null;
        }

        private readonly Dictionary<string, ModuleEventHandler> m_handlers = new Dictionary<string, ModuleEventHandler>();
    }

    /// <summary>
    /// Gives the client's modules.
    /// </summary>
    public static class ModuleInfoCollection
    {
        public static readonly ModuleInfo DefaultModule = new ModuleInfo();
    }
}

namespace PELDEBEX.Client.Framework.Attributes
{
    /// <summary>
    /// Names a module of the client.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public ModuleAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace PELDEBEX.Client.Framework.Recording.Action
{
    /// <summary>
    /// Defines the event keys of the recording module.
    /// </summary>
    public static class EventKeys
    {
        public const string Associate = "Recording.Action.EventKeys.Associate";
    }
}
