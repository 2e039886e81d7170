/*
 * Adds or removes an object predicate filter registered under a key.
 */
using System;

namespace ToolControlGUI.Tools.Filters
{
    public interface IFilterManager
    {
        void AddFilter(FilterKeys key, Func<object, bool> filter);

        void RemoveFilter(FilterKeys key);
    }
}
