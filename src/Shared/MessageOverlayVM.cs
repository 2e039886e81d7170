/*
 * Shows a message overlay whose only action, OK, finishes it and removes it from the overlay
 * stack.
 */
using System.Windows.Input;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// Shows a message until the user presses OK.
    /// </summary>
    public class MessageOverlayVM : AbstractOverlayVM
    {
        public MessageOverlayVM(string message, IDisplayManagerInfo info) : base(info)
        {
            Message = message;
            OkCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.None)
            {
                ExecuteDelegate = x => OnFinished()
            };
        }

        public string Message { get; }
        public ICommand OkCommand { get; }
    }
}
