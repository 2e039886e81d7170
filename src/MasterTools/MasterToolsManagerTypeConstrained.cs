/*
 * Builds the pick list of master tools whose issue behaviour is allowed. It reads every
 * MasterTools row, filters and sorts the rows in memory, and labels each one with its part number
 * and description.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ToolControlDatabase;
using ToolControlDatabase.Getters;
using ToolControlGUI.AdminClient;
using ToolControlSystem.DisplayClasses;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.MasterTools
{
    /// <summary>
    /// The master tools of the local database whose issue behaviour is one of those allowed.
    /// </summary>
    public class MasterToolsManagerTypeConstrained : IScreenObjectManager
    {
        private readonly IDisplayManagerInfo mInfo;
        private readonly List<IssueBehavior> mAllowedIssueBehaviors;

        public MasterToolsManagerTypeConstrained(IDisplayManagerInfo info, List<IssueBehavior> allowedIssueBehaviors)
        {
            mInfo = info;
            mAllowedIssueBehaviors = allowedIssueBehaviors;
        }

        public List<IScreenObject> GetScreenObjects()
        {
            using (DbConnection connection = DalFactory.GetDbConnection(mInfo.DbConnectionString))
            {
                connection.Open();
                // ToList runs inside the using block, so the query finishes before the connection
                // is disposed. For example, part number "A12" with description "Wrench" becomes
                // the label "A12 Wrench". An empty allowed list yields an empty list.
                return new TableGetter<WcfMasterTool>(connection, "MasterTools").Select(null)
                    .Where(m => mAllowedIssueBehaviors.Contains(m.IssueBehavior))
                    .OrderBy(m => m.PartNumber)
                    .Select(m => (IScreenObject)new NameId(m.Id, m.PartNumber + " " + m.Description))
                    .ToList();
            }
        }
    }
}
