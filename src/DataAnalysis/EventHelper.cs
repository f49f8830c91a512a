using System;
using System.Threading;

namespace Agilent.MassSpectrometry.DataAnalysis
{
    /// <summary>
    /// Raises events; a null event (no handler) is ignored.
    /// </summary>
    public static class EventHelper
    {
        /// <summary>
        /// Calls each handler in turn on this thread.
        /// </summary>
        public static void FireEventSynchronously(Delegate del, object[] args)
        {
            if (del == null)
                return;
            foreach (Delegate handler in del.GetInvocationList())
                handler.DynamicInvoke(args);
        }

        /// <summary>
        /// Calls each handler on a thread-pool thread and returns at once.
        /// </summary>
        public static void FireEventAsynchronously(Delegate del, object[] args)
        {
            if (del == null)
                return;
            foreach (Delegate handler in del.GetInvocationList())
            {
                Delegate h = handler;
                ThreadPool.QueueUserWorkItem(state => h.DynamicInvoke(args));
            }
        }
    }
}
