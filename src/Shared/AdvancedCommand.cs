/*
 * Wraps delegates as a WPF command. CanExecute defaults to true, and Execute runs the delegate
 * inline or on the thread pool. Any exception it throws is logged and passed to the error handler
 * of the chosen type instead of reaching the caller.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// Which error handler reports a command's exceptions.
    /// </summary>
    public enum HandlerType
    {
        /// <summary>
        /// This is the only handler type, so every command uses the default.
        /// </summary>
        DisplayOverlay_Background
    }

    /// <summary>
    /// ICommand whose ExecuteDelegate's exceptions go to the error handler of its HandlerType.
    /// </summary>
    public class AdvancedCommand : ICommand
    {
        private readonly IErrorHandlerFactory mErrorHandlerFactory;
        private readonly ConditionLocations mLocation;
        private readonly HandlerType mHandlerType;
        /// <summary>
        /// When this is true, Execute returns before the delegate has run.
        /// </summary>
        private readonly bool mExecuteInBackground;

        /// <param name="executeInBackground">Run ExecuteDelegate on the thread pool instead of the calling thread.</param>
        public AdvancedCommand(IErrorHandlerFactory errorHandlerFactory, ConditionLocations location,
            HandlerType useHandler = HandlerType.DisplayOverlay_Background, bool executeInBackground = false)
        {
            mErrorHandlerFactory = errorHandlerFactory;
            mLocation = location;
            mHandlerType = useHandler;
            mExecuteInBackground = executeInBackground;
        }

        public Func<object, bool> CanExecuteDelegate { get; set; }
        public Action<object> ExecuteDelegate { get; set; }

        /// <summary>
        /// WPF re-queries CanExecute when its input changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// A command with no CanExecuteDelegate is always enabled.
        /// </summary>
        public bool CanExecute(object parameter) => CanExecuteDelegate?.Invoke(parameter) ?? true;

        public void Execute(object parameter)
        {
            if (mExecuteInBackground)
            {
                // The task is not awaited. Run catches everything, so a failure is still reported,
                // but the handler is called from the pool thread.
                Task.Run(() => Run(parameter));
            }
            else
            {
                Run(parameter);
            }
        }

        private void Run(object parameter)
        {
            try
            {
                // A command with no ExecuteDelegate does nothing.
                ExecuteDelegate?.Invoke(parameter);
            }
            catch (Exception e)
            {
                Log.Write(Log.Type.Error, $"Command failed at {mLocation}");
                // The exception is handled here and not rethrown, so callers of Execute never see
                // it.
                mErrorHandlerFactory.GetErrorHandler(mHandlerType).HandleError(e);
            }
        }
    }
}
