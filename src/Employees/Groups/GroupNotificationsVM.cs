/*
 * Fills in the group-specific steps of the shared notification editor in the base class: the
 * condition locations checked when confirming an edit and when deleting, loading notifications for
 * the selected group id, and the blank record a new notification starts from.
 */
using System.Collections.Generic;
using ToolControlDatabase.Update;
using ToolControlGUI.Subscriptions.Notifications;
using ToolControlSystem.Enums;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.Employees.Groups
{ 
    public class GroupNotificationsVM : AbstractNotificationsVM
    {
        /// <summary>
        /// Both combine the group-notification location with the admin add or delete flag.
        /// </summary>
        protected override ConditionLocations ConditionLocation_OnEditNotificationConfirm { get; } = ConditionLocations.GroupNotifications | ConditionLocations.Admin_Add;
        protected override ConditionLocations ConditionLocation_DeleteNotificationCommandExecute { get; } = 
            ConditionLocations.GroupNotifications | ConditionLocations.Admin_Delete;
        
        public GroupNotificationsVM(IDisplayManagerInfo info) : base(info)
        {
        }

        protected override List<WcfNotificationUpdate> GetNotificationUpdates(NotificationsDb notificationsDb)
        {
            return notificationsDb.GetForGroup(SelectedId);
        }

        protected override void AddNotificationCommandExecute()
        {
            // The new record targets the selected group, with no employee and empty email and text
            // event lists, before the base class continues the add.
            var wcfNotificationUpdate = new WcfNotificationUpdate
            {
                SourceLocationId = mInfo.CurrentLocation.Id,
                DestEmployeeId = null,
                DestGroupId = SelectedId,
                EmailEvents = new ToolStatuses[] { },
                TextEvents = new ToolStatuses[] { }
            };

            ContinueAddNotification(wcfNotificationUpdate);
        }
    }
}
