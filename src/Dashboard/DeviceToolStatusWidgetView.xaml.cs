/*
 * WPF user control code-behind whose constructor only builds the XAML-defined visual tree.
 */
using System.Windows;
using System.Windows.Controls;

namespace ToolControlGUI.Dashboard
{
    public partial class DeviceToolStatusWidgetView : UserControl
    {
        public DeviceToolStatusWidgetView()
        {
            InitializeComponent();
        }
    }
}
