/*
 * Code-behind that only loads this overlay's XAML-defined diagnostics view.
 */
using System.Windows.Controls;

namespace ToolControlGUI.Diagnostics
{
    public partial class DiagnosticsOverlayView : UserControl
    {
        public DiagnosticsOverlayView()
        {
            InitializeComponent();
        }
    }
}
