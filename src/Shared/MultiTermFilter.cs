using System;
using System.Linq;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// Filter text of one column; each space-separated term must occur in the value.
    /// </summary>
    public class MultiTermFilter
    {
        public string FilterText { get; set; }

        /// <summary>
        /// Clears the column's filter box in the view.
        /// </summary>
        public Action ClearAction { get; set; }

        public string[] Terms => (FilterText ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

        public bool IsActive => Terms.Length > 0;

        /// <summary>
        /// True when every term occurs in the value, ignoring case.
        /// </summary>
        public bool Matches(object value)
        {
            string text = value?.ToString() ?? string.Empty;
            return Terms.All(t => text.IndexOf(t, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
