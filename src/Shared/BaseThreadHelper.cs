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
        private static SynchronizationContext mUIContext;
        private static int mUIThreadId;

        /// <summary>
        /// Called by the start on the UI thread.
        /// </summary>
        public static void SetUIContext(SynchronizationContext context)
        {
            mUIContext = context;
            mUIThreadId = Environment.CurrentManagedThreadId;
        }

        /// <summary>
        /// Runs the action on the UI thread and waits; its exception is rethrown on the calling thread.
        /// </summary>
        public static void RunOnUIThread(Action action)
        {
            if (mUIContext == null || Environment.CurrentManagedThreadId == mUIThreadId)
            {
                action();
                return;
            }

            ExceptionDispatchInfo error = null;
            mUIContext.Send(_ =>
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
            if (mUIContext == null || Environment.CurrentManagedThreadId == mUIThreadId)
            {
                view.Refresh();
                return;
            }

            mUIContext.Post(_ => view.Refresh(), null);
        }
    }
}
