/*
 * Code-behind that only loads this view's XAML layout.
 */
using System.Windows.Controls;

namespace ToolControlGUI.Tools
{
    public partial class ToolOverlayView : UserControl
    {
        public ToolOverlayView()
        {
            InitializeComponent();
        }
    }
}
