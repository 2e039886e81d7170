/*
 * Writes WcfTool records to the Tools table. Each entry of UserDefinedValues becomes an extra
 * column/value pair after the tool's properties. The base Add drops any pair whose key has no
 * matching Tools column.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Update
{
    /// <summary>
    /// Writes tools, each user-defined value into its field's column.
    /// </summary>
    public class ToolsDb : TableUpdater<WcfTool>
    {
        public ToolsDb(DbConnection connection, bool useService) : base(connection, "Tools") { }

        protected override IEnumerable<KeyValuePair<string, object>> ColumnValues(WcfTool item)
        {
            var values = base.ColumnValues(item);
            // When there are no user-defined values, only the properties are written.
            if (item.UserDefinedValues == null)
            {
                return values;
            }
            return values.Concat(item.UserDefinedValues.Select(v => new KeyValuePair<string, object>(v.Key, v.Value)));
        }
    }
}
