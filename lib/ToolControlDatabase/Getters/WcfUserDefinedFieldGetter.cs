/*
 * Reads the UserDefinedFields table; GetAll passes a null condition, so it returns every row with
 * no ordering applied.
 */
using System.Collections.Generic;
using System.Data.Common;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Getters
{
    public class WcfUserDefinedFieldGetter : TableGetter<WcfUserDefinedField>
    {
        public WcfUserDefinedFieldGetter(DbConnection connection) : base(connection, "UserDefinedFields") { }

        public List<WcfUserDefinedField> GetAll()
        {
            return Select(null);
        }
    }
}
