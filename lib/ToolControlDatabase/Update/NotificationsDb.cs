/*
 * Writes notifications to the Notifications table, reads the ones addressed to a destination
 * group, and deletes single rows by Id.
 */
using System.Collections.Generic;
using System.Data.Common;
using ToolControlDatabase.Getters;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.Update
{
    public class NotificationsDb : TableUpdater<WcfNotification>
    {
        public NotificationsDb(DbConnection connection, bool useService) : base(connection, "Notifications") { }

        public List<WcfNotificationUpdate> GetForGroup(int groupId)
        {
            // Reads the same table as WcfNotificationUpdate records, filling only properties named
            // like columns; a group with no rows gives an empty list.
            return new TableGetter<WcfNotificationUpdate>(mConnection, "Notifications").Select("DestGroupId = $p0", groupId);
        }

        public void Delete(int id)
        {
            using (var command = mConnection.CreateCommand())
            {
                command.CommandText = "DELETE FROM Notifications WHERE Id = $id";
                AddParameter(command, "$id", id);
                command.ExecuteNonQuery();
            }
        }
    }
}
