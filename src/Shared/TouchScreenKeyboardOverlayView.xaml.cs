using System;
using System.Windows;
using System.Windows.Controls;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// On-screen keyboard; key presses edit the text, or the PasswordBox while the text is hidden.
    /// </summary>
    public partial class TouchScreenKeyboardOverlayView : UserControl
    {
        public TouchScreenKeyboardOverlayView()
        {
            InitializeComponent();
            // an initial value given with hidden text starts in the PasswordBox
            DataContextChanged += (s, e) => EntryPasswordBox.Password = (e.NewValue as TouchScreenKeyboardOverlayVM)?.Text ?? string.Empty;
        }

        private void Key_Click(object sender, RoutedEventArgs e)
        {
            var vm = (TouchScreenKeyboardOverlayVM)DataContext;
            string key = ((Button)sender).Content.ToString();
            Edit(vm, t => vm.MaxLength > 0 && t.Length >= vm.MaxLength ? t : t + key);
        }

        private void Backspace_Click(object sender, RoutedEventArgs e)
        {
            Edit((TouchScreenKeyboardOverlayVM)DataContext, t => t.Length > 0 ? t.Substring(0, t.Length - 1) : t);
        }

        private void Edit(TouchScreenKeyboardOverlayVM vm, Func<string, string> change)
        {
            if (vm.TextIsHidden)
            {
                EntryPasswordBox.Password = change(EntryPasswordBox.Password);
            }
            else
            {
                vm.Text = change(vm.Text ?? string.Empty);
            }
        }
    }
}
