using System;
using System.ComponentModel;

namespace Utilities
{
    /// <summary>
    /// Raises events safely: every subscriber is called, on its own thread where it needs that.
    /// </summary>
    public static class EventsHelper
    {
        /// <summary>
        /// Calls each subscriber in turn. A subscriber whose target is an ISynchronizeInvoke (a form)
        /// that requires it is called through Invoke; an exception of one subscriber is written to the
        /// logger as an error and the others still run.
        /// </summary>
        public static void Fire<TSender, TEventArgs>(GenericEventHandler<TSender, TEventArgs> handler, Logger logger, TSender sender, TEventArgs args)
            where TEventArgs : EventArgs
        {
            if (handler == null)
            {
                return;
            }
            foreach (GenericEventHandler<TSender, TEventArgs> subscriber in handler.GetInvocationList())
            {
                try
                {
                    ISynchronizeInvoke target = subscriber.Target as ISynchronizeInvoke;
                    if (target != null && target.InvokeRequired)
                    {
                        target.Invoke(subscriber, new object[] { sender, args });
                    }
                    else
                    {
                        subscriber(sender, args);
                    }
                }
                catch (Exception ex)
                {
                    if (logger != null)
                    {
                        logger.WriteEntry(Logger.TypeOfLogEntry.Error, ex.ToString());
                    }
                }
            }
        }
    }
}
