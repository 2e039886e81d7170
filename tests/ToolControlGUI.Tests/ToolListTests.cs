/*
 * Checks tool display data read back from the SQLite database after changes made through the
 * service, filter candidates that add and remove predicates on a filter manager, and the session
 * tool overlay. Each test works on its own TestEnvironment and temporary database and disposes it
 * at the end. LocationToolsAfterChanges makes its changes through the service and then reads
 * location 1 with a new getter, so the flags under test come from the database. The local
 * FilterManager keeps the predicates by key, so tests can apply them to that list.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ToolControlDatabase;
using ToolControlDatabase.DisplayClasses;
using ToolControlDatabase.Getters;
using ToolControlGUI.Tools;
using ToolControlGUI.Tools.Filters;
using ToolControlSystem.Wcf;
using Xunit;

namespace ToolControlGUI.Tests
{
    /// <summary>
    /// Data: at location 1, tool 1 (calibrated) issued to employee 2, tool 2 (returnable) with an active alert,
    /// tool 3 (consumable) issued to employee 1; tool 4 is at location 2.
    /// </summary>
    public class ToolListTests
    {
        /// <summary>
        /// Keeps the latest predicate for each key. Adding under a used key replaces the old one,
        /// and removing an absent key does nothing.
        /// </summary>
        private sealed class FilterManager : IFilterManager
        {
            public readonly Dictionary<FilterKeys, Func<object, bool>> Filters = new Dictionary<FilterKeys, Func<object, bool>>();
            public void AddFilter(FilterKeys key, Func<object, bool> filter) => Filters[key] = filter;
            public void RemoveFilter(FilterKeys key) => Filters.Remove(key);
        }

        /// <summary>
        /// Tool 2 moves under device location 2 while staying at location 1; tool 1 gets the needs-verification status.
        /// </summary>
        private static List<ToolDisplay> LocationToolsAfterChanges(TestEnvironment env)
        {
            env.Service.ToolInstanceChangeMasterToolUpdate(2, 2, 2);
            using (DbConnection connection = DalFactory.GetDbConnection(env.Db))
            {
                connection.Open();
                var getter = new ToolDisplayGetter(connection, env.Info.UserDefinedFieldCache);
                var tool1 = getter.GetByPrimaryKey(1);
                // Single throws unless tool 1 has exactly one needs-verification status.
                tool1.ToolStatusesCollection.Single(s => s.StatusType.NeedsVerification).IsActive = true;
                // The edit reaches storage only through the service's ToolUpdate, and the list is
                // read after that call, so the status comes back from the database.
                env.Service.ToolUpdate(tool1.WcfUpdate(DateTime.UtcNow, null));
                return getter.FilterByLocationId(1, showDetailedInformation: false);
            }
        }

        [Fact]
        public void FlagsTheCountsRestOnAreReadFromTheDatabase()
        {
            using (var env = new TestEnvironment())
            {
                var tools = LocationToolsAfterChanges(env).ToDictionary(t => t.Id);

                // Tool 4 belongs to location 2, so only three tools come back for location 1.
                Assert.Equal(new[] { 1, 2, 3 }, tools.Keys.OrderBy(k => k));
                Assert.True(tools[1].IsIssuedForEmployee(2));
                Assert.False(tools[1].IsIssuedForEmployee(1));
                // Issued tools split by kind: tool 1 counts as returnable, while the consumable
                // tool 3 counts as non-returnable.
                Assert.True(tools[1].IsIssuedReturnable);
                Assert.False(tools[1].IsIssuedNonReturnable);
                Assert.True(tools[3].IsIssuedNonReturnable);
                Assert.False(tools[3].IsIssuedReturnable);
                Assert.False(tools[2].IsIssued);
                Assert.False(tools[2].IsIssuedReturnable);
                Assert.True(tools[2].IsStatusAlerted);
                Assert.False(tools[1].IsStatusAlerted);
                // Tool 2 moved under device location 2 while staying at location 1, which marks it
                // as managed out of box.
                Assert.True(tools[2].IsManagedOutOfBox);
                Assert.False(tools[1].IsManagedOutOfBox);
                // ConditionSort puts alerted tool 2 at 0, ahead of tool 1 at 1, whose
                // needs-verification status ranks after an alert.
                Assert.Equal(0, tools[2].ConditionSort);
                Assert.Equal(1, tools[1].ConditionSort);

                using (DbConnection connection = DalFactory.GetDbConnection(env.Db))
                {
                    connection.Open();
                    var getter = new ToolDisplayGetter(connection, env.Info.UserDefinedFieldCache);
                    // Tool 4 is in its device's box at location 2, not at location 1.
                    Assert.Null(getter.GetByToolIdAndLocationId(toolLocationId: 4, locationId: 1, showDetailedInformation: false));
                    // At its own location, tool 4 is not out of its box.
                    Assert.False(getter.GetByToolIdAndLocationId(toolLocationId: 4, locationId: 2, showDetailedInformation: false).IsManagedOutOfBox);
                }
            }
        }

        [Fact]
        public void EachFilterAddsItsPredicateWhileActive()
        {
            using (var env = new TestEnvironment())
            {
                var tools = LocationToolsAfterChanges(env);
                var manager = new FilterManager();
                // Applies the predicate stored under a key to the location list and returns the
                // matching ids in order. It throws KeyNotFoundException if no filter is registered
                // under that key.
                Func<FilterKeys, int[]> shown = key => tools.Where(t => manager.Filters[key](t)).Select(t => t.Id).OrderBy(i => i).ToArray();

                // A filter built with its active argument true registers its predicate on the
                // manager at once.
                var alerts = new ToolDisplayAlertsFilter(manager, env.Info, true);
                var issued = new ToolDisplayIssuedFilter(manager, env.Info, true);
                // Given employee id 1, the filter keeps only tool 3, which is issued to that
                // employee.
                var employee = new ToolDisplayIssuedEmployeeFilter(manager, env.Info, 1);
                var managedOut = new ToolDisplayManagedOutOfBoxFilter(manager, env.Info, true);
                var needsVerify = new ToolDisplayStatusFilter(manager, env.Info, null, true, false);
                Assert.True(new AbstractFilterCandidate[] { alerts, issued, employee, managedOut, needsVerify }.All(f => f.IsActive));
                Assert.Equal(new[] { 2 }, shown(FilterKeys.Alert));
                Assert.Equal(new[] { 1, 3 }, shown(FilterKeys.Issued));
                Assert.Equal(new[] { 3 }, shown(FilterKeys.IssuedEmployee));
                Assert.Equal(new[] { 2 }, shown(FilterKeys.ManagedOutOfBox));
                Assert.Equal(new[] { 1 }, shown(FilterKeys.StatusTypes));

                // Showing all statuses replaces the needs-verify filter under the same key.
                new ToolDisplayStatusFilter(manager, env.Info, null, false, true);
                Assert.Equal(new[] { 1, 2 }, shown(FilterKeys.StatusTypes));
                // Status type id 1 narrows the StatusTypes filter to tool 2, again replacing the
                // previous filter under the same key.
                var damaged = new ToolDisplayStatusFilter(manager, env.Info, new List<int> { 1 }, false, true);
                Assert.Equal(new[] { 2 }, shown(FilterKeys.StatusTypes));

                // needsVerify is not switched off, because its key was taken over by later
                // filters. Turning off damaged removes that shared StatusTypes entry, which leaves
                // the manager empty.
                alerts.IsActive = false;
                issued.IsActive = false;
                employee.IsActive = false;
                managedOut.IsActive = false;
                damaged.IsActive = false;
                Assert.Empty(manager.Filters);

                // Off from the start: nothing added until switched on.
                Assert.False(new ToolDisplayIssuedEmployeeFilter(manager, env.Info, null).IsActive);
                var off = new ToolDisplayAlertsFilter(manager, env.Info, false);
                Assert.Empty(manager.Filters);
                // Switching on later adds the predicate at that point.
                off.IsActive = true;
                Assert.Equal(new[] { 2 }, shown(FilterKeys.Alert));
            }
        }

        [Fact]
        public void SessionEditStaysInTheToolAndClosesWithoutSaving()
        {
            using (var env = new TestEnvironment())
            {
                ToolDisplay tool;
                using (DbConnection connection = DalFactory.GetDbConnection(env.Db))
                {
                    connection.Open();
                    tool = new ToolDisplayGetter(connection, env.Info.UserDefinedFieldCache).GetByPrimaryKey(2);
                }
                // Opening with a tool selects that same object in the change view and starts on
                // tab 1.
                var overlay = new SessionToolOverlayVM(env.Info, new WcfEmployee { Id = 1 }, tool: tool);
                overlay.Launch();
                Assert.Same(tool, overlay.ToolChangeVM.SelectedToolDisplay);
                Assert.Equal(1, overlay.ToolChangeVM.SelectedTabIndex);

                // Clearing the alert edits the object the overlay holds, so both the overlay and
                // the tool report the change at once.
                tool.ToolStatusesCollection.Single(s => s.StatusType.IsAlert).IsActive = false;
                Assert.True(overlay.IsChanged);
                Assert.False(tool.IsStatusAlerted);
                Assert.False(overlay.SaveChangesCommand.CanExecute(null));
                // Closing removes the overlay without writing anything: the in-memory tool keeps
                // its edit, but a fresh database read still shows the alert.
                overlay.CloseCommand.Execute(null);

                Assert.Empty(env.Info.Overlays);
                Assert.True(tool.IsChanged);
                using (DbConnection connection = DalFactory.GetDbConnection(env.Db))
                {
                    connection.Open();
                    Assert.True(new ToolDisplayGetter(connection, env.Info.UserDefinedFieldCache).GetByPrimaryKey(2).IsStatusAlerted);
                }
            }
        }
    }
}
