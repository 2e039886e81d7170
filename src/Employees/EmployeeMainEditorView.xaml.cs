using System.Windows;
using System.Windows.Controls;
using ToolControlGUI.Operations.Limits;
using ToolControlGUI.Operations.Limits.ConditionViewer;
using ToolControlGUI.Orders.OrderCreation;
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
