using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// Runs work on the UI thread through the SynchronizationContext the start records; inline when none was recorded.
    /// </summary>
    public static class BaseThreadHelper
    {
        private static SynchronizationContext sUIContext;
        private static int sUIThreadId;

        /// <summary>Called by the start on the UI thread.</summary>
        public static void SetUIContext(SynchronizationContext context)
        {
            sUIContext = context;
            sUIThreadId = Environment.CurrentManagedThreadId;
        }

        /// <summary>Runs the action on the UI thread and waits; its exception is rethrown on the calling thread.</summary>
        public static void RunOnUIThread(Action action)
        {
            if (sUIContext == null || Environment.CurrentManagedThreadId == sUIThreadId)
            {
                action();
                return;
            }

            ExceptionDispatchInfo error = null;
            sUIContext.Send(_ =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
            }, null);
            error?.Throw();
        }

        /// <summary>
        /// Refreshes inline on the UI thread, else posts the refresh without waiting: callers may hold the collection's lock, which the view's refresh takes on the UI thread.
        /// </summary>
        public static void RefreshOnUIThread(ICollectionView view)
        {
            if (sUIContext == null || Environment.CurrentManagedThreadId == sUIThreadId)
            {
                view.Refresh();
                return;
            }

            sUIContext.Post(_ => view.Refresh(), null);
        }
    }
}
