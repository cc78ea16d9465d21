/*
 * Defines an event-handler delegate with a typed sender and typed event arguments.
 */
using System;

namespace Utilities
{
    /// <summary>
    /// Constrained so the arguments derive from EventArgs, as in the standard .NET event pattern.
    /// </summary>
    public delegate void GenericEventHandler<TSender, TEventArgs>(TSender sender, TEventArgs args) where TEventArgs : EventArgs;
}
