using System.Linq;
using System.Windows;

namespace ToolControlGUI.Converters
{
    public static class ConverterUtils
    {
        /// <summary>
        /// True while any multi-binding value is missing or not yet resolved.
        /// </summary>
        public static bool ArrayHasBadBinding(object[] values)
        {
            return values == null || values.Any(v => v == null || v == DependencyProperty.UnsetValue);
        }
    }
}
