/*
 * Code-behind that only loads this overlay's XAML-defined screen picker view.
 */
using System.Windows.Controls;

namespace ToolControlGUI.AdminClient
{
    public partial class ScreenManagerOverlayView : UserControl
    {
        public ScreenManagerOverlayView()
        {
            InitializeComponent();
        }
    }
}
