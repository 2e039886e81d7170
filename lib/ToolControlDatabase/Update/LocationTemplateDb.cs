/*
 * Writes location templates to LocationTemplates through the inherited updater, and bulk-adds
 * generic templates to the separate LocationTemplatesGeneric table.
 */
using System.Collections.Generic;
using System.Data.Common;
using ToolControlSystem.Interfaces;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Update
{
    /// <summary>
    /// Writes location templates, and generic templates into their own table.
    /// </summary>
    public class LocationTemplateDb : TableUpdater<WcfTemplate>, IDbUpdaterBulk<WcfTemplate_Generic>
    {
        public LocationTemplateDb(DbConnection connection, bool useService) : base(connection, "LocationTemplates") { }

        public void Add(List<WcfTemplate_Generic> items)
        {
            // A new updater per call shares this instance's connection, so generic rows go to the
            // same database.
            new TableUpdater<WcfTemplate_Generic>(mConnection, "LocationTemplatesGeneric").Add(items);
        }
    }
}
