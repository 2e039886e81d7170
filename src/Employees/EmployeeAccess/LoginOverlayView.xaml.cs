using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ToolControlGUI.Employees.EmployeeAccess
{
    public partial class LoginOverlayView : UserControl
    {
        public LoginOverlayView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model reads the boxes in this order: password, new password, confirmation.
        /// </summary>
        private void LogIn_Click(object sender, RoutedEventArgs e)
        {
            (DataContext as LoginOverlayVM)?.LogInExecute(new List<PasswordBox> { Password, NewPassword, ConfirmPassword });
        }
    }
}
