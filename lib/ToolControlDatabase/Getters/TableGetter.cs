/*
 * Maps any table to a list of records by matching result column names to writable properties of T
 * and converting each raw SQLite value to the property's type. Select builds the SQL text, binds
 * the numbered values through TableUpdater.AddParameter, then creates one T per row. Subclasses
 * reuse the protected connection and add lookups with fixed conditions.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using ToolControlDatabase.Update;

namespace ToolControlDatabase.Getters
{
    /// <summary>
    /// Reads rows of one table into records, filling each property that has a column of the same name.
    /// </summary>
    public class TableGetter<T> where T : new()
    {
        protected readonly DbConnection mConnection;
        private readonly string mTable;

        public TableGetter(DbConnection connection, string table)
        {
            mConnection = connection;
            mTable = table;
        }

        /// <summary>
        /// The rows matching the condition (all rows when null); its values are named $p0, $p1, ...
        /// </summary>
        public List<T> Select(string condition, params object[] values)
        {
            var result = new List<T>();
            using (var command = mConnection.CreateCommand())
            {
                // A null condition reads the whole table, as the subclass getters do with
                // Select(null).
                command.CommandText = $"SELECT * FROM {mTable}" + (condition == null ? string.Empty : " WHERE " + condition);
                for (int i = 0; i < values.Length; i++)
                {
                    TableUpdater<T>.AddParameter(command, "$p" + i, values[i]);
                }
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var item = new T();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Columns with no same-named writable property are skipped, and
                            // properties with no column keep the value new T() gave them.
                            var property = typeof(T).GetProperty(reader.GetName(i));
                            if (property != null && property.CanWrite)
                            {
                                property.SetValue(item, FromDbValue(reader.GetValue(i), property.PropertyType));
                            }
                        }
                        result.Add(item);
                    }
                }
            }
            return result;
        }

        private static object FromDbValue(object value, Type type)
        {
            if (value is DBNull)
            {
                return null;
            }
            // Nullable properties are filled through their underlying type, e.g. an int? property
            // is converted as int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ToInt64(value));
            }
            if (type.IsArray)
            {
                // Array properties hold enum elements stored as comma-separated numbers: "2,5"
                // becomes a two-element array, and empty text becomes an empty array.
                var items = ((string)value).Split(',', StringSplitOptions.RemoveEmptyEntries);
                var array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++)
                {
                    array.SetValue(Enum.ToObject(type.GetElementType(), long.Parse(items[i], CultureInfo.InvariantCulture)), i);
                }
                return array;
            }
            if (type == typeof(DateTime))
            {
                // Dates are stored as text and parsed with the invariant culture.
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            }
            // Other values are converted to the property type, e.g. SQLite's 64-bit integer 7
            // becomes an int 7.
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
