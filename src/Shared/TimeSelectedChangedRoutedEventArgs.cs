using System.Windows;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// Event data of TimeSelectedChangedEventHandler.
    /// </summary>
    public class TimeSelectedChangedRoutedEventArgs : RoutedEventArgs
    {
    }
}
