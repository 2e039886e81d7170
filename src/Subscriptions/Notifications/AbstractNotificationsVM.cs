/*
 * Subclasses supply the query for an owner's notifications, the error locations and how an add
 * begins; this class does the editing. An edit copies the notification's e-mail and text events
 * into one EventChoice per tool status. Confirming writes the ticked statuses back, sends the
 * update and closes the edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ToolControlDatabase;
using ToolControlDatabase.Update;
using ToolControlGUI.Shared;
using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.Subscriptions.Notifications
{
    /// <summary>
    /// Lists the notifications of the selected owner (SelectedId) and adds, edits and deletes them through the
    /// service; the list is read again from the database after each change.
    /// </summary>
    public abstract class AbstractNotificationsVM : AbstractOverlayVM
    {
        protected IDisplayManagerInfo mInfo;
        private int mSelectedId;

        protected AbstractNotificationsVM(IDisplayManagerInfo info) : base(info)
        {
            mInfo = info;
            // Adding only runs the subclass hook; nothing is sent until ConfirmEditCommand, which
            // reports errors under the same location.
            AddNotificationCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocation_OnEditNotificationConfirm)
            {
                ExecuteDelegate = x => AddNotificationCommandExecute()
            };
            // The edit works on the selected instance itself, so on confirm the ticked choices are
            // written into that object.
            EditNotificationCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocation_OnEditNotificationConfirm)
            {
                CanExecuteDelegate = x => SelectedNotification != null,
                ExecuteDelegate = x => EditNotification(SelectedNotification)
            };
            ConfirmEditCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocation_OnEditNotificationConfirm)
            {
                CanExecuteDelegate = x => EditedNotification != null,
                ExecuteDelegate = x => OnEditNotificationConfirm()
            };
            // Choices stay in EventChoices until confirm, so cancelling leaves the notification's
            // own event arrays as they were.
            CancelEditCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.None)
            {
                CanExecuteDelegate = x => EditedNotification != null,
                ExecuteDelegate = x => EditNotification(null)
            };
            DeleteNotificationCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocation_DeleteNotificationCommandExecute)
            {
                CanExecuteDelegate = x => SelectedNotification != null,
                ExecuteDelegate = x => DeleteNotificationCommandExecute()
            };
            CloseCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.None)
            {
                ExecuteDelegate = x => OnFinished()
            };
        }

        protected abstract ConditionLocations ConditionLocation_OnEditNotificationConfirm { get; }
        protected abstract ConditionLocations ConditionLocation_DeleteNotificationCommandExecute { get; }
        protected abstract List<WcfNotificationUpdate> GetNotificationUpdates(NotificationsDb notificationsDb);
        protected abstract void AddNotificationCommandExecute();

        /// <summary>
        /// Id of the group or employee whose notifications are listed; setting it reads the list.
        /// </summary>
        public int SelectedId
        {
            get { return mSelectedId; }
            // Every set reads the database, even when the id is unchanged, so assigning it also
            // reloads the list.
            set
            {
                mSelectedId = value;
                RefreshNotifications();
            }
        }

        /// <summary>
        /// Starts empty so bindings have a list before any SelectedId is set. Each refresh replaces
        /// the instance rather than changing it.
        /// </summary>
        public List<WcfNotificationUpdate> Notifications { get; private set; } = new List<WcfNotificationUpdate>();
        public WcfNotificationUpdate SelectedNotification { get; set; }
        /// <summary>
        /// The notification being added or edited; null while none is.
        /// </summary>
        public WcfNotificationUpdate EditedNotification { get; private set; }
        /// <summary>
        /// One row per tool status of the edited notification: does it send an e-mail, a text.
        /// </summary>
        public List<EventChoice> EventChoices { get; private set; }

        public ICommand AddNotificationCommand { get; }
        public ICommand EditNotificationCommand { get; }
        public ICommand ConfirmEditCommand { get; }
        public ICommand CancelEditCommand { get; }
        public ICommand DeleteNotificationCommand { get; }
        public ICommand CloseCommand { get; }

        /// <summary>
        /// Opens the new notification for choosing its events; it is sent on confirm.
        /// </summary>
        protected void ContinueAddNotification(WcfNotificationUpdate update)
        {
            EditNotification(update);
        }

        private void EditNotification(WcfNotificationUpdate update)
        {
            EditedNotification = update;
            // There is one row per ToolStatuses value, in enum order, and a null array counts as
            // unticked. For example, EmailEvents holding only status S and TextEvents null gives S
            // ticked for e-mail only and every other row unticked.
            EventChoices = update == null ? null : Enum.GetValues<ToolStatuses>()
                .Select(s => new EventChoice(s, update.EmailEvents?.Contains(s) == true, update.TextEvents?.Contains(s) == true)).ToList();
            // An empty name tells bindings that every property may have changed.
            OnPropertyChanged(string.Empty);
        }

        private void OnEditNotificationConfirm()
        {
            // Both arrays are rebuilt in enum order and replace what the notification held; with
            // nothing ticked they are empty, not null.
            EditedNotification.EmailEvents = EventChoices.Where(c => c.Email).Select(c => c.Status).ToArray();
            EditedNotification.TextEvents = EventChoices.Where(c => c.Text).Select(c => c.Status).ToArray();
            // Sent before the edit is closed, so if this call throws, the edit stays open with its
            // choices.
            mInfo.ServiceInterface.NotificationUpdate(EditedNotification);
            EditNotification(null);
            RefreshNotifications();
        }

        private void DeleteNotificationCommandExecute()
        {
            mInfo.ServiceInterface.NotificationDelete(SelectedNotification.Id);
            // Cleared before the reload, because the old instance is not part of the new list.
            SelectedNotification = null;
            RefreshNotifications();
        }

        private void RefreshNotifications()
        {
            // Each refresh opens its own connection and disposes it when the block ends; the
            // subclass query runs on it.
            using (var connection = DalFactory.GetDbConnection(mInfo.DbConnectionString))
            {
                connection.Open();
                Notifications = GetNotificationUpdates(new NotificationsDb(connection, false));
            }
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Whether one tool status sends an e-mail and a text.
        /// </summary>
        public class EventChoice
        {
            public EventChoice(ToolStatuses status, bool email, bool text)
            {
                Status = status;
                Email = email;
                Text = text;
            }

            public ToolStatuses Status { get; }
            public bool Email { get; set; }
            public bool Text { get; set; }
        }
    }
}
