using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// Keeps the filter text of each data grid column and filters rows by it, either as a
    /// predicate over row objects or as a DataView row filter string.
    /// </summary>
    public class DataGridColumnFilterHelper : IDisposable
    {
        public DataGridColumnFilterHelper()
        {
            ApplyFilterDelegate = RowMatches;
        }

        /// <summary>
        /// Raised whenever a column filter changes.
        /// </summary>
        public event Action RefreshFilterEvent;

        public Dictionary<string, MultiTermFilter> ColumnFilters { get; } = new Dictionary<string, MultiTermFilter>();

        /// <summary>
        /// Row predicate: a DataRowView or an object with a property per column name.
        /// </summary>
        public Predicate<object> ApplyFilterDelegate { get; }

        public bool IsFiltered => ColumnFilters.Values.Any(f => f.IsActive);

        public void FilterTextUpdated(string column, string text, Action clear)
        {
            MultiTermFilter filter = GetFilter(column);
            filter.FilterText = text;
            filter.ClearAction = clear;
            RefreshFilterEvent?.Invoke();
        }

        public void UpdateClearAction(string column, Action clear)
        {
            GetFilter(column).ClearAction = clear;
        }

        public void ClearAllFilters()
        {
            foreach (MultiTermFilter filter in ColumnFilters.Values.ToList())
            {
                filter.FilterText = string.Empty;
                filter.ClearAction?.Invoke();
            }
            RefreshFilterEvent?.Invoke();
        }

        /// <summary>
        /// DataView.RowFilter expression: each term of each column LIKE '%term%', joined by AND.
        /// </summary>
        public string GetRowFilterString()
        {
            return string.Join(" AND ", ColumnFilters.SelectMany(cf => cf.Value.Terms.Select(t =>
                $"CONVERT([{cf.Key.Replace("]", "\\]")}], 'System.String') LIKE '%{EscapeLikeValue(t)}%'")));
        }

        public void Dispose()
        {
            RefreshFilterEvent = null;
            ColumnFilters.Clear();
        }

        private MultiTermFilter GetFilter(string column)
        {
            if (!ColumnFilters.TryGetValue(column, out MultiTermFilter filter))
            {
                filter = new MultiTermFilter();
                ColumnFilters[column] = filter;
            }
            return filter;
        }

        private bool RowMatches(object row)
        {
            foreach (KeyValuePair<string, MultiTermFilter> cf in ColumnFilters.Where(f => f.Value.IsActive))
            {
                object value = row is DataRowView rowView
                    ? rowView[cf.Key]
                    : row?.GetType().GetProperty(cf.Key)?.GetValue(row);
                if (!cf.Value.Matches(value))
                {
                    return false;
                }
            }
            return true;
        }

        private static string EscapeLikeValue(string term)
        {
            string escaped = string.Concat(term.Select(c => c == '*' || c == '%' || c == '[' || c == ']' ? "[" + c + "]" : c.ToString()));
            return escaped.Replace("'", "''");
        }
    }
}
