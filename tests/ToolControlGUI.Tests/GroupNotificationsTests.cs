/*
 * Drives GroupNotificationsVM for group 1 through listing, adding, editing and deleting
 * notifications. After each change the test reads the service's notification list back, so it
 * checks both the view model's list and what the service stored. The service list arrives as a
 * binary stream that BinaryFormatter turns back into WcfNotification objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ToolControlGUI.Employees.Groups;
using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;
using Xunit;

namespace ToolControlGUI.Tests
{
    public class GroupNotificationsTests
    {
        /// <summary>
        /// Asks the service for its notifications stream and deserializes the whole stream as one
        /// list. The stream is disposed once the list is read.
        /// </summary>
        private static List<WcfNotification> ServiceNotifications(TestEnvironment env)
        {
            using (var stream = env.Service.DbStream(new WcfDbStreamRequest { DataType = DbStreamDataTypes.Notifications }))
            {
                return (List<WcfNotification>)new BinaryFormatter().Deserialize(stream);
            }
        }

        /// <summary>
        /// Single throws if no choice, or more than one, has the given status. Each status is
        /// expected once among the choices.
        /// </summary>
        private static void Choose(GroupNotificationsVM vm, ToolStatuses status, bool email, bool text)
        {
            var choice = vm.EventChoices.Single(c => c.Status == status);
            choice.Email = email;
            choice.Text = text;
        }

        [Fact]
        public void GroupNotificationsAreListedAddedEditedAndDeletedThroughTheService()
        {
            using (var env = new TestEnvironment())
            {
                env.Info.CurrentLocation = new WcfLocation { Id = 1 };
                // SelectedId picks group 1, which the environment seeded with one notification.
                var vm = new GroupNotificationsVM(env.Info) { SelectedId = 1 };
                var synced = Assert.Single(vm.Notifications);
                Assert.Equal(new[] { ToolStatuses.Overdue, ToolStatuses.Damaged }, synced.EmailEvents);
                Assert.Equal(new[] { ToolStatuses.Lost }, synced.TextEvents);

                vm.AddNotificationCommand.Execute(null);
                // A new notification starts with every email and text choice cleared.
                Assert.DoesNotContain(vm.EventChoices, c => c.Email || c.Text);
                Choose(vm, ToolStatuses.Issued, true, false);
                Choose(vm, ToolStatuses.Returned, false, true);
                vm.ConfirmEditCommand.Execute(null);
                Assert.Null(vm.EditedNotification);
                var added = vm.Notifications.Single(n => n.Id != synced.Id);
                // The source location is taken from CurrentLocation, which is 1. The target is the
                // group, not an employee, and the service records it as group 1.
                Assert.Equal(1, added.SourceLocationId);
                Assert.Null(added.DestEmployeeId);
                Assert.Equal(new[] { ToolStatuses.Issued }, added.EmailEvents);
                Assert.Equal(new[] { ToolStatuses.Returned }, added.TextEvents);
                var atService = ServiceNotifications(env).Single(n => n.Id == added.Id);
                Assert.Equal(1, atService.DestGroupId);
                Assert.Equal(new[] { ToolStatuses.Issued }, atService.EmailEvents);

                vm.SelectedNotification = added;
                vm.EditNotificationCommand.Execute(null);
                Assert.True(vm.EventChoices.Single(c => c.Status == ToolStatuses.Issued).Email);
                // The edit clears Issued and adds Lost to both email and text. Returned, set as a
                // text event when the notification was added, must survive.
                Choose(vm, ToolStatuses.Issued, false, false);
                Choose(vm, ToolStatuses.Lost, true, true);
                vm.ConfirmEditCommand.Execute(null);
                var edited = vm.Notifications.Single(n => n.Id == added.Id);
                Assert.Equal(new[] { ToolStatuses.Lost }, edited.EmailEvents);
                Assert.Equal(new[] { ToolStatuses.Returned, ToolStatuses.Lost }, edited.TextEvents);
                Assert.Equal(new[] { ToolStatuses.Lost }, ServiceNotifications(env).Single(n => n.Id == added.Id).EmailEvents);
                // Editing replaces the notification in place rather than adding one, so the list
                // still holds two.
                Assert.Equal(2, vm.Notifications.Count);

                vm.SelectedNotification = edited;
                vm.DeleteNotificationCommand.Execute(null);
                Assert.Equal(synced.Id, Assert.Single(vm.Notifications).Id);
                Assert.DoesNotContain(ServiceNotifications(env), n => n.Id == added.Id);
                // No overlays means none of the commands raised an error message.
                Assert.Empty(env.Info.Overlays);
            }
        }
    }
}
