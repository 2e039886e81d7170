using System.Windows.Controls;

namespace ToolControlGUI.Employees.Groups
{
    /// <summary>
    /// Lists a group's notifications and edits their e-mail and text events.
    /// </summary>
    public partial class GroupNotificationsView : UserControl
    {
        public GroupNotificationsView()
        {
            InitializeComponent();
        }
    }
}
