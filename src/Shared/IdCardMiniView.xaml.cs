using System.Windows;
using System.Windows.Controls;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// Interaction logic for IdCardMiniView.xaml
    /// </summary>
    public partial class IdCardMiniView : UserControl
    {
        /// <summary>
        /// View shell for the small ID card display.
        /// </summary>
        public IdCardMiniView()
        {
            InitializeComponent();
        }
    }
}
