/*
 * Keeps notification records in step across memory, the program's database and the data file, all
 * under the records lock.
 */
using System.Linq;
using ToolControlDatabase.Update;
using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;

namespace ToolControlService
{
    public partial class ServiceStandIn
    {
        /// <summary>
        /// A new notification (Id 0) gets the next free Id; the record then replaces any with its Id.
        /// </summary>
        public void NotificationUpdate(WcfNotificationUpdate notification)
        {
            lock (mRecords)
            {
                var notifications = Records<WcfNotification>(DbStreamDataTypes.Notifications);
                var record = new WcfNotification
                {
                    Id = notification.Id != 0 ? notification.Id : notifications.Select(n => n.Id).DefaultIfEmpty().Max() + 1,
                    SourceLocationId = notification.SourceLocationId,
                    DestEmployeeId = notification.DestEmployeeId,
                    DestGroupId = notification.DestGroupId,
                    EmailEvents = notification.EmailEvents,
                    TextEvents = notification.TextEvents
                };
                notifications.RemoveAll(n => n.Id == record.Id);
                notifications.Add(record);
                using (var connection = OpenProgramDb())
                {
                    new NotificationsDb(connection, false).Add(record);
                }
                SaveRecords();
            }
        }

        public void NotificationDelete(int notificationId)
        {
            lock (mRecords)
            {
                Records<WcfNotification>(DbStreamDataTypes.Notifications).RemoveAll(n => n.Id == notificationId);
                using (var connection = OpenProgramDb())
                {
                    new NotificationsDb(connection, false).Delete(notificationId);
                }
                SaveRecords();
            }
        }
    }
}
