using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Common;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    public static class ThreadHelper
    {
        /// <summary>
        /// Runs the action on the UI thread and waits; exceptions come back on the calling thread.
        /// </summary>
        public static void LaunchOnUIThreadWithExceptionsOnCallingThread(this Action action)
        {
            BaseThreadHelper.RunOnUIThread(action);
        }

        public static void MoveCurrentToOnUIThread(ICollectionView view, object item)
        {
            BaseThreadHelper.RunOnUIThread(() => view.MoveCurrentTo(item));
        }

        /// <summary>
        /// Runs the action on the thread pool and logs its exception.
        /// </summary>
        public static Task BackgroundTaskWithExceptionLoggingAsync(Action action)
        {
            return Task.Run(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Log.Write(e);
                }
            });
        }

        /// <summary>
        /// Runs the action on the thread pool; an exception is logged and shown as ExceptionHelper does.
        /// </summary>
        public static Task BackgroundTaskWithDisplayHandler(ConditionLocations location, IDisplayManagerInfo info, Action action, Action<Exception> onException)
        {
            return Task.Run(() => ExceptionHelper.ExceptionDisplayHandler(location, info, action, onException));
        }
    }
}
