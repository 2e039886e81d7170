/*
 * Shows the main view, with all its bindings resolved against the view model passed in.
 */
using System.Windows;

namespace ToolControlGUI
{
    public partial class MainWindow : Window
    {
        public MainWindow(MainWindowVM vm)
        {
            InitializeComponent();
            DataContext = vm;
        }
    }
}
