/*
 * Code-behind for a WPF user control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using ToolControlSystem.LocalizedText;

namespace ToolControlGUI.Tools
{
    /// <summary>
    /// Interaction logic for ToolListViewHiRes.xaml
    /// </summary>
    public partial class ToolListViewHiRes : UserControl
    {
        public ToolListViewHiRes()
        {
            InitializeComponent();
        }
    }
}
