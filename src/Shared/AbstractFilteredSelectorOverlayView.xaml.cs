/*
 * Code-behind for a WPF user control; the constructor only loads the control's XAML markup, so
 * layout and behaviour live in that markup.
 */
using System.Windows;
using System.Windows.Controls;
using ToolControlSystem;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// Interaction logic for AbstractFilteredSelectorOverlayView.xaml
    /// </summary>
    public partial class AbstractFilteredSelectorOverlayView : UserControl
    {
        public AbstractFilteredSelectorOverlayView()
        {
            InitializeComponent();
        }
    }
}
