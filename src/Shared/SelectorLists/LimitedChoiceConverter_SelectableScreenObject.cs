/*
 * Multi-value converter that limits the selectable items a bound list shows. values[0] is the full
 * collection, values[1] the current page and values[2] the number of items per page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using ToolControlSystem;

namespace ToolControlGUI.Shared.SelectorLists
{
    public class LimitedChoiceConverter_SelectableScreenObject : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A bad binding yields UnsetValue, so WPF falls back to the property's default value.
            if (Converters.ConverterUtils.ArrayHasBadBinding(values)) return DependencyProperty.UnsetValue;

            var allItems = values[0] as ObservableCollectionRange<SelectableScreenObject>;
            var currentPage = (int)values[1];
            var numItemsOnCurrentPage = (int)values[2];

            // When everything fits, the original collection instance is returned rather than a
            // copy.
            if (allItems.Count <= numItemsOnCurrentPage)
            {
                return allItems;
            }

            // currentPage is used directly as the number of items to skip. With 10 items, page 2
            // and 4 per page, this returns the items at indexes 2 through 5.
            return new ObservableCollectionRange<SelectableScreenObject>(allItems.Skip(currentPage).Take(numItemsOnCurrentPage).ToList(), null);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Conversion is one-way only.
            throw new NotImplementedException();
        }
    }
}
