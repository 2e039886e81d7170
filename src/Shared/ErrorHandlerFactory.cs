/*
 * Supplies the error handler for a handler type. Its one handler logs the exception and shows its
 * message as an overlay on the shared display.
 */
using System;
using Common;

namespace ToolControlGUI.Shared
{
    public interface IErrorHandlerFactory
    {
        IErrorHandler GetErrorHandler(HandlerType type);
    }

    /// <summary>
    /// Hands out the error handler that logs an exception and shows its text in a MessageOverlayVM.
    /// </summary>
    public class ErrorHandlerFactory : IErrorHandlerFactory
    {
        private readonly IErrorHandler mDisplayOverlayHandler;

        public ErrorHandlerFactory(IDisplayManagerInfo info)
        {
            mDisplayOverlayHandler = new DisplayOverlayErrorHandler(info);
        }

        /// <summary>
        /// The type is ignored, so every request gets the same handler instance, created once per
        /// factory.
        /// </summary>
        public IErrorHandler GetErrorHandler(HandlerType type) => mDisplayOverlayHandler;

        private class DisplayOverlayErrorHandler : IErrorHandler
        {
            private readonly IDisplayManagerInfo mInfo;

            public DisplayOverlayErrorHandler(IDisplayManagerInfo info)
            {
                mInfo = info;
            }

            public void HandleError(Exception ex)
            {
                Log.Write(ex);
                // Only the message is shown, while the full exception goes to the log.
                new MessageOverlayVM(ex.Message, mInfo).Launch();
            }
        }
    }
}
