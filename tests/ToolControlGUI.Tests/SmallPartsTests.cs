/*
 * Tests several small GUI pieces on their own: the touch keyboard's shift cycling and validators,
 * the diagnostics monitors' state handling, the data-error provider, column filtering and the
 * shutdown log text. Each object is built over NewInfo, which passes a fresh EventAggregator and
 * null for every other argument, so no database or service is involved. Only the custom-state test
 * changes Log.LogFolder, and it puts the shared value back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Common;
using Microsoft.Practices.Composite.Events;
using ToolControlGUI.Diagnostics;
using ToolControlGUI.Shared;
using ToolControlGUI.Shared.Devices;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.LocalizedText;
using Xunit;

namespace ToolControlGUI.Tests
{
    /// <summary>
    /// The custom-state monitor writes Log.LogFolder, which other tests of the log share.
    /// </summary>
    [Collection("Log.LogFolder")]
    public class SmallPartsTests
    {
        private static DisplayManagerInfo NewInfo() => new DisplayManagerInfo(null, new EventAggregator(), null, null);

        [Fact]
        public void FullKeyboardShiftCyclesThroughItsSets()
        {
            var keyboard = new TouchScreenKeyboardOverlayVM(NewInfo(), TouchScreenKeyboardKeySets.FullKeyboard, "Name", null, 10, s => { });
            Assert.Equal(GUIStrings.KeypadRow2.ToLower(), string.Concat(keyboard.CharSetRow2Current));
            Assert.Equal(GUIStrings.KeyboardUpperCaseSymbol, keyboard.ShiftKeySymbol);

            // Three presses make a full cycle: upper case, then the alternate symbol rows, then
            // lower case again. Each check reads a different row, so all four rows are covered
            // over the cycle.
            keyboard.ShiftCommand.Execute(null);
            Assert.Equal(GUIStrings.KeypadRow3.ToUpper(), string.Concat(keyboard.CharSetRow3Current));
            keyboard.ShiftCommand.Execute(null);
            Assert.Equal(GUIStrings.KeypadRow4Alt, string.Concat(keyboard.CharSetRow4Current));
            keyboard.ShiftCommand.Execute(null);
            Assert.Equal(GUIStrings.KeypadRow1.ToLower(), string.Concat(keyboard.CharSetRow1Current));

            // The serial-number key set forces upper case, so its shift command can never execute.
            var serial = new TouchScreenKeyboardOverlayVM(NewInfo(), TouchScreenKeyboardKeySets.SerialNumberEntry, "Serial", null, 10, s => { });
            Assert.False(serial.ShiftCommand.CanExecute(null));
            Assert.True(serial.ForceUpperCase);
        }

        [Fact]
        public void KeyboardValidatorsAndCancel()
        {
            var info = NewInfo();
            var results = new List<string> { "not called" };
            // validator decides whether Accept may run, here only for exactly three characters.
            // byCharValidator checks each new Text and refuses any text with a non-digit. The
            // seeded "not called" entry lets the later null check prove that the callback ran.
            var keyboard = new TouchScreenKeyboardOverlayVM(info, TouchScreenKeyboardKeySets.TenKey, "Count", "1", 5, s => results.Add(s),
                validator: s => s.Length == 3, byCharValidator: s => s.All(char.IsDigit));
            // Launch puts the overlay on info.Overlays, and the final empty check shows that
            // Cancel takes it off again.
            keyboard.Launch();

            keyboard.Text = "12";
            // "12x" fails the per-character check, so Text keeps its previous value "12" instead
            // of being cleared.
            keyboard.Text = "12x";
            Assert.Equal("12", keyboard.Text);
            // "12" passes the digit check but has only two characters, so the length validator
            // keeps Accept disabled.
            Assert.False(keyboard.AcceptCommand.CanExecute(null));
            keyboard.Text = "123";
            Assert.True(keyboard.AcceptCommand.CanExecute(null));

            // Cancel passes null to the callback, which shows as the last entry after the seeded
            // text, and closes the overlay.
            keyboard.CancelCommand.Execute(null);
            Assert.Null(results.Last());
            Assert.Empty(info.Overlays);
        }

        [Fact]
        public void CustomStateMonitorKeepsGivenStateAndRefusesPlainFinish()
        {
            var monitor = new DiagnosticsCustomCurrentStateTestMonitor(1, "Service", ConditionLocations.None);
            string oldFolder = Log.LogFolder;
            // A unique temp folder makes the single log file read below the one this Finish wrote.
            Log.LogFolder = Path.Combine(Path.GetTempPath(), "ToolControlGUI.Logs." + Guid.NewGuid().ToString("N"));
            try
            {
                // Finishing with an explicit Warning must log that state; the log holding no
                // "NotRun" shows the default state was not written.
                monitor.Finish(ConditionCodes.None, DiagnosticsTestStateValues.Warning);
                Assert.DoesNotContain(nameof(DiagnosticsTestStateValues.NotRun), File.ReadAllText(Assert.Single(Log.GetRangeOfLogs(DateTime.Now, DateTime.Now))));
            }
            finally
            {
                Directory.Delete(Log.LogFolder, true);
                Log.LogFolder = oldFolder;
            }
            Assert.Equal(DiagnosticsTestStateValues.Warning, monitor.CurrentState);
            // The custom monitor only accepts a finish that names its state; the plain overload
            // throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => monitor.Finish(ConditionCodes.None));

            // A warning-only monitor turns a failing condition code into Warning. A later finish
            // with ConditionCodes.None sets it to Passed, so its state follows the last call.
            var warningOnly = new DiagnosticTestMonitor(2, "Disk", ConditionLocations.None, isWarningOnly: true);
            warningOnly.Finish(ConditionCodes.FolderDoesNotExist, "missing", false);
            Assert.Equal(DiagnosticsTestStateValues.Warning, warningOnly.CurrentState);
            warningOnly.Finish(ConditionCodes.None, null, false);
            Assert.Equal(DiagnosticsTestStateValues.Passed, warningOnly.CurrentState);
        }

        /// <summary>
        /// Only Name is checked; any other property name yields null, meaning no error.
        /// </summary>
        private class NameForm : AbstractDataErrorInfoProvider
        {
            public string Name { get; set; }

            protected override ValidationError ValidateProperty(string propertyName) =>
                propertyName == nameof(Name) && string.IsNullOrEmpty(Name) ? new ValidationError(propertyName, "Name required") : null;
        }

        [Fact]
        public void DataErrorInfoRecordsAndClearsErrorsPerProperty()
        {
            var form = new NameForm();
            // Reading the indexer runs ValidateProperty and records the result.
            // HasValidationErrors and Error then report the recorded errors, with Error written as
            // "property: message".
            Assert.Equal("Name required", form[nameof(NameForm.Name)]);
            Assert.Null(form["Other"]);
            Assert.True(form.HasValidationErrors());
            Assert.Equal("Name: Name required", form.Error);

            // The indexer read after the change runs the check again, which now returns null and
            // clears the entry for Name.
            form.Name = "Ann";
            Assert.Null(form[nameof(NameForm.Name)]);
            Assert.False(form.HasValidationErrors());
        }

        /// <summary>
        /// Exposes the protected predicate and row filter, and counts calls to OnFilterRefresh.
        /// </summary>
        private class FilteredColumns : AbstractFilteredDataGridColumns
        {
            public FilteredColumns(IDisplayManagerInfo info) : base(info) { }
            public int Refreshes;
            public Predicate<object> Predicate => FilterPredicate;
            public string Filter => RowFilter;
            protected override void OnFilterRefresh() => Refreshes++;
        }

        [Fact]
        public void ColumnFiltersMatchTermsBuildRowFilterAndClearAll()
        {
            var columns = new FilteredColumns(NewInfo());
            bool boxCleared = false;
            Action clearBox = () => boxCleared = true;
            // Arguments are the column name, the typed text and a callback that clears the text
            // box. The terms "wr" and "10" must both occur, ignoring case: "Wrench 10mm" matches,
            // but "Wrench 12mm" has no "10".
            columns.FilterTextChangeCommand.Execute(new object[] { "Name", "wr 10", clearBox });
            Assert.True(columns.ColumnFilterActive);
            Assert.True(columns.Predicate(new { Name = "Wrench 10mm" }));
            Assert.False(columns.Predicate(new { Name = "Wrench 12mm" }));

            var table = new DataTable();
            table.Columns.Add("Name");
            table.Rows.Add("Wrench 10mm");
            table.Rows.Add("Wrench 12mm");
            table.Rows.Add("Drill 10'%");
            // The same terms as a DataView RowFilter keep only the 10mm wrench; the drill contains
            // "10" but not "wr".
            Assert.Equal(new[] { "Wrench 10mm" }, new DataView(table) { RowFilter = columns.Filter }.Cast<DataRowView>().Select(r => (string)r["Name"]));
            // The new text replaces the earlier filter on Name, and the quote and percent sign are
            // matched as literal text, so only the drill row passes.
            columns.FilterTextChangeCommand.Execute(new object[] { "Name", "'%", clearBox });
            Assert.Equal("Drill 10'%", Assert.Single(new DataView(table) { RowFilter = columns.Filter }.Cast<DataRowView>())["Name"]);

            // Clearing resets the predicate and runs the clear-box callback. Refreshes is 3: one
            // for each of the two filter changes and one for the clear.
            columns.ClearAllColumnFiltersCommand.Execute(null);
            Assert.False(columns.ColumnFilterActive);
            Assert.True(columns.Predicate(new { Name = "Wrench 12mm" }));
            Assert.Equal(3, columns.Refreshes);
            Assert.True(boxCleared);
        }

        [Fact]
        public void ShutdownLogInfoWithAndWithoutUpdateVersion()
        {
            // Without an update version its slot stays empty between the commas, and
            // DoNotWaitForLogout defaults to False.
            Assert.Equal("Shutdown request SoftwareUpdate from Admin, 2.1, DoNotWaitForLogout=True",
                new ShutdownRequestInfo(ShutdownTypes.SoftwareUpdate, "Admin", "2.1", true).LogInfo());
            Assert.Equal("Shutdown request Restart from Admin, , DoNotWaitForLogout=False",
                new ShutdownRequestInfo(ShutdownTypes.Restart, "Admin").LogInfo());
        }
    }
}
