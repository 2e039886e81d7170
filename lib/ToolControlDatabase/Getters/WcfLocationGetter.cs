/*
 * Reads rows of the Locations table and looks up one location by its Id, returning null when no
 * row has it.
 */
using System.Data.Common;
using System.Linq;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Getters
{
    public class WcfLocationGetter : TableGetter<WcfLocation>
    {
        public WcfLocationGetter(DbConnection connection) : base(connection, "Locations") { }

        public WcfLocation GetByPrimaryKey(int id)
        {
            return Select("Id = $p0", id).FirstOrDefault();
        }
    }
}
