/*
 * Pages through the view model's items: PageOffset is the index of the first item shown and
 * PageSize the number of cells on a page. The buttons move the offset by whole pages within the
 * item count, and each new data context starts again at the first page.
 */
using System.Windows;
using System.Windows.Controls;

namespace ToolControlGUI.Shared.SelectorLists
{
    /// <summary>
    /// Paged grid of NumRows x NumCols selectable items.
    /// </summary>
    public partial class MultiItemSelectView : UserControl
    {
        public static readonly DependencyProperty PageOffsetProperty =
            DependencyProperty.Register(nameof(PageOffset), typeof(int), typeof(MultiItemSelectView), new PropertyMetadata(0));

        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register(nameof(PageSize), typeof(int), typeof(MultiItemSelectView), new PropertyMetadata(1));

        public MultiItemSelectView()
        {
            InitializeComponent();
            // The offset is reset for any new context. PageSize changes only for a
            // MultiItemSelectVM, so 3 rows by 4 columns gives 12.
            DataContextChanged += (s, e) =>
            {
                PageOffset = 0;
                if (e.NewValue is MultiItemSelectVM vm)
                {
                    PageSize = vm.NumRows * vm.NumCols;
                }
            };
        }

        /// <summary>
        /// Index of the first item shown (page number times page size).
        /// </summary>
        public int PageOffset
        {
            get => (int)GetValue(PageOffsetProperty);
            set => SetValue(PageOffsetProperty, value);
        }

        public int PageSize
        {
            get => (int)GetValue(PageSizeProperty);
            set => SetValue(PageSizeProperty, value);
        }

        private void PreviousPage_Click(object sender, RoutedEventArgs e)
        {
            // Clamped at 0, so from offset 5 with page size 12 the offset goes to 0, not -7.
            PageOffset = System.Math.Max(0, PageOffset - PageSize);
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            // Moves only while the next page still starts inside the list. With 30 items and page
            // size 12 the offset goes 0, 12, 24, and at 24 the test 36 < 30 fails.
            if (DataContext is MultiItemSelectVM vm && PageOffset + PageSize < vm.Items.Count)
            {
                PageOffset += PageSize;
            }
        }
    }
}
