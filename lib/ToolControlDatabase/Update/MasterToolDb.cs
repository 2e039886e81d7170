/*
 * Writes master tool records into the MasterTools table through the inherited table updater,
 * adding no behavior of its own.
 */
using System.Data.Common;
using ToolControlDatabase.UserDefinedFields;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Update
{
    public class MasterToolDb : TableUpdater<WcfMasterTool>
    {
        public MasterToolDb(DbConnection connection, bool useService, UserDefinedFieldCache userDefinedFieldCache) : base(connection, "MasterTools") { }
    }
}
