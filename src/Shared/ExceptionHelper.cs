using System;
using Common;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    public static class ExceptionHelper
    {
        /// <summary>
        /// Runs the action; an exception is logged and shown in a MessageOverlayVM, then passed to onException.
        /// </summary>
        public static void ExceptionDisplayHandler(ConditionLocations location, IDisplayManagerInfo info, Action action, Action<Exception> onException = null)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Log.Write(Log.Type.Error, $"Failed at {location}");
                info.ErrorHandlerFactory.GetErrorHandler(HandlerType.DisplayOverlay_Background).HandleError(e);
                onException?.Invoke(e);
            }
        }

        /// <summary>
        /// Returns the function's result, or default(T) when it threw.
        /// </summary>
        public static T ExceptionDisplayHandler<T>(ConditionLocations location, IDisplayManagerInfo info, Func<T> func)
        {
            T result = default(T);
            ExceptionDisplayHandler(location, info, () => { result = func(); });
            return result;
        }
    }
}
