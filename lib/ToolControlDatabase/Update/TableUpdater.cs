using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ToolControlSystem.Interfaces;

namespace ToolControlDatabase.Update
{
    /// <summary>
    /// Writes records into one table with INSERT OR REPLACE keyed by Id: every public property
    /// that has a column of the same name. Enums are stored as numbers, enum arrays as "1,2,3".
    /// </summary>
    public class TableUpdater<T> : IDbUpdater<T>, IDbUpdaterBulk<T>
    {
        /// <summary>
        /// Every command is created on this connection. Nothing here opens or disposes it.
        /// </summary>
        protected readonly DbConnection mConnection;
        private readonly string mTable;

        public TableUpdater(DbConnection connection, string table)
        {
            mConnection = connection;
            mTable = table;
        }

        public void Add(T item)
        {
            Add(new List<T> { item });
        }

        public void Add(List<T> items)
        {
            // Matching ignores case, so a property Name fills a column called name.
            var columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var command = mConnection.CreateCommand())
            {
                command.CommandText = "SELECT name FROM pragma_table_info($table)";
                AddParameter(command, "$table", mTable);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        columns.Add(reader.GetString(0));
                    }
                }
            }

            foreach (var item in items)
            {
                // Pairs whose name is not a column of the table are dropped, so extra properties
                // are ignored.
                var values = ColumnValues(item).Where(v => columns.Contains(v.Key)).ToList();
                using (var command = mConnection.CreateCommand())
                {
                    // Column names are double-quoted with inner quotes doubled, so a"b becomes
                    // "a""b". Values stay parameters and line up with their columns by index.
                    command.CommandText = $"INSERT OR REPLACE INTO {mTable} ({string.Join(", ", values.Select(v => "\"" + v.Key.Replace("\"", "\"\"") + "\""))}) "
                        + $"VALUES ({string.Join(", ", values.Select((v, i) => "$p" + i))})";
                    for (int i = 0; i < values.Count; i++)
                    {
                        AddParameter(command, "$p" + i, ToDbValue(values[i].Value));
                    }
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Column name and value of each property of the item.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<string, object>> ColumnValues(T item)
        {
            // Reads each public property of T by reflection and pairs its name with its value on
            // this item.
            return typeof(T).GetProperties().Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(item)));
        }

        internal static void AddParameter(DbCommand command, string name, object value)
        {
            var parameter = command.CreateParameter();
            parameter.ParameterName = name;
            // A null value becomes DBNull.Value, which is how an ADO.NET parameter sends SQL NULL.
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        private static object ToDbValue(object value)
        {
            if (value is Enum)
            {
                // An enum is stored as its number, so ToolStatuses.Overdue is stored as 2.
                return Convert.ToInt64(value);
            }
            // A string is not an Array, so it passes through unchanged. An array of TagColors {
            // Red, Blue } is stored as "1,3", and an empty array as "".
            if (value is Array array)
            {
                return string.Join(",", array.Cast<object>().Select(Convert.ToInt64));
            }
            return value;
        }
    }
}
