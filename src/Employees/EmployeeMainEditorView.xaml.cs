/*
 * Code-behind for the employee main editor user control; its constructor only loads the layout
 * defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using ToolControlSystem.Interfaces;

namespace ToolControlGUI.Employees
{
    /// <summary>
    /// Interaction logic for EmployeeMainEditorView.xaml
    /// </summary>
    public partial class EmployeeMainEditorView : UserControl
    {
        public EmployeeMainEditorView()
        {
            InitializeComponent();
        }
    }
}
