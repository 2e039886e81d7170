/*
 * Code-behind that gives keyboard focus to FilterTextBox when the Loaded handler runs, so typing
 * goes straight to the filter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ToolControlGUI.Shared.SelectorLists
{
    public partial class ListPickerOverlayView : UserControl
    {
        public ListPickerOverlayView()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(FilterTextBox);
        }
    }
}
