using System.Collections.Generic;
using System.Data.Common;
using ToolControlDatabase.Getters;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.UserDefinedFields
{
    /// <summary>
    /// The user-defined fields of the local database, read once and kept until refreshed.
    /// </summary>
    public class UserDefinedFieldCache
    {
        private List<WcfUserDefinedField> mFields;

        public void RefreshCache(DbConnection connection)
        {
            mFields = new WcfUserDefinedFieldGetter(connection).GetAll();
        }

        public List<WcfUserDefinedField> GetAllUserDefinedFields(DbConnection connection)
        {
            if (mFields == null)
            {
                RefreshCache(connection);
            }
            return new List<WcfUserDefinedField>(mFields);
        }
    }
}
