using System;
using System.Data.Common;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A user-defined field of tools; its values live in the tools table column ColumnName.
    /// </summary>
    [Serializable]
    public class WcfUserDefinedField : ILoggable
    {
        public int Id { get; set; }
        public string ColumnName { get; set; }

        public string LogInfo() => $"WcfUserDefinedField Id={Id} ColumnName={ColumnName}";

        /// <summary>
        /// Adds this field's column to the Tools table unless it is there already.
        /// </summary>
        public void AddColumn(DbConnection connection)
        {
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT COUNT(*) FROM pragma_table_info('Tools') WHERE name = $name COLLATE NOCASE";
                var parameter = command.CreateParameter();
                parameter.ParameterName = "$name";
                parameter.Value = ColumnName;
                command.Parameters.Add(parameter);
                if (Convert.ToInt64(command.ExecuteScalar()) > 0)
                {
                    return;
                }
                command.Parameters.Clear();
                command.CommandText = $"ALTER TABLE Tools ADD COLUMN \"{ColumnName.Replace("\"", "\"\"")}\" TEXT";
                command.ExecuteNonQuery();
            }
        }
    }
}
