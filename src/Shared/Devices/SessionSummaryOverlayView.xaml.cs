/*
 * Code-behind for the summary overlay: pressing the mouse on it runs the view model's cancel
 * command.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace ToolControlGUI.Shared.Devices
{
public partial class SessionSummaryOverlayView
{
public SessionSummaryOverlayView()
{
InitializeComponent();
}
private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
{
if ((sender as UserControl)?.DataContext is SessionSummaryOverlayVM vm)
vm.CancelCommand?.Execute(null);
}
}
}
