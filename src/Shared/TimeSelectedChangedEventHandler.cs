using System.Windows;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// Event handler that gets called whenever the selected time is changed
    /// </summary>
    ///
    /// <param name="sender"> Sender object. </param>
    /// <param name="e"> Event information. </param>
    public delegate void TimeSelectedChangedEventHandler(object sender, TimeSelectedChangedRoutedEventArgs e);
}
