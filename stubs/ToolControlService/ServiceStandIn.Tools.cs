/*
 * Applies tool edits to the in-memory records, the program's database and the data file under the
 * records lock, then publishes ToolUpdateEvent; a master tool move also publishes
 * MasterToolUpdateEvent with the old and new master tool Ids.
 */
using System.Collections.Generic;
using System.Linq;
using ToolControlDatabase.Update;
using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;

namespace ToolControlService
{
    public partial class ServiceStandIn
    {
        /// <summary>
        /// The edited tool record replaces the old one; a new status (Id 0) gets the next free Id.
        /// </summary>
        public void ToolUpdate(WcfToolUpdate update)
        {
            lock (mRecords)
            {
                var tools = Records<WcfTool>(DbStreamDataTypes.Tool);
                tools.RemoveAll(t => t.Id == update.Tool.Id);
                tools.Add(update.Tool);
                var statuses = Records<WcfToolStatus>(DbStreamDataTypes.ToolStatus);
                foreach (var status in update.ToolStatusChanges)
                {
                    if (status.Id == 0)
                    {
                        status.Id = statuses.Select(s => s.Id).DefaultIfEmpty().Max() + 1;
                    }
                    statuses.RemoveAll(s => s.Id == status.Id);
                    statuses.Add(status);
                }
                using (var connection = OpenProgramDb())
                {
                    new ToolsDb(connection, false).Add(update.Tool);
                    new ToolStatusDb(connection).Add(update.ToolStatusChanges);
                }
                SaveRecords();
            }
            mEventManager.GetEvent<ToolUpdateEvent>().Publish(new List<int> { update.Tool.Id });
        }

        /// <summary>
        /// Moves the tool instance to another master tool; both master tools' instances changed.
        /// </summary>
        public void ToolInstanceChangeMasterToolUpdate(int toolId, int masterToolId, int? deviceLocationId)
        {
            int oldMasterToolId;
            lock (mRecords)
            {
                var tool = Records<WcfTool>(DbStreamDataTypes.Tool).First(t => t.Id == toolId);
                oldMasterToolId = tool.MasterToolId;
                tool.MasterToolId = masterToolId;
                tool.DeviceLocationID = deviceLocationId;
                using (var connection = OpenProgramDb())
                {
                    new ToolsDb(connection, false).Add(tool);
                }
                SaveRecords();
            }
            mEventManager.GetEvent<ToolUpdateEvent>().Publish(new List<int> { toolId });
            mEventManager.GetEvent<MasterToolUpdateEvent>().Publish(new List<int> { oldMasterToolId, masterToolId });
        }
    }
}
