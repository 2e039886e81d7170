/*
 * Drives CommitToolOverlayVM through a TestEnvironment, using its Info, Db, Service and Events, to
 * check how one tool is saved, undone, and updated from outside. Each test opens the overlay with
 * Open and edits the selected display. It then either runs a command or changes the data behind
 * the overlay: through the service, whose ToolUpdate publishes ToolUpdateEvent, or directly in the
 * database followed by a hand-published event. Results that arrive through such events are awaited
 * with WaitFor before the asserts. Info.Overlays shows which warnings or pickers were stacked.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using ToolControlDatabase;
using ToolControlDatabase.Getters;
using ToolControlGUI.AdminClient;
using ToolControlGUI.Shared;
using ToolControlGUI.Tools;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;
using Xunit;

namespace ToolControlGUI.Tests
{
    /// <summary>
    /// Data: tool 1 is of a calibrated master tool (1), tool 2 of a returnable one (2), tool 3 of a consumable one (3).
    /// </summary>
    public class CommitToolTests
    {
        /// <summary>
        /// Makes employee 1 the current employee and passes it to the overlay; after Launch returns
        /// the tool is already loaded, since callers read SelectedToolDisplay at once.
        /// </summary>
        private static CommitToolOverlayVM Open(TestEnvironment env, int toolId)
        {
            env.Info.CurrentEmployee = new WcfEmployee { Id = 1 };
            var overlay = new CommitToolOverlayVM(env.Info, env.Info.CurrentEmployee, toolId: toolId);
            overlay.Launch();
            return overlay;
        }

        [Fact]
        public void SaveGoesThroughTheServiceAndReloadsWithoutWarning()
        {
            using (var env = new TestEnvironment())
            {
                var overlay = Open(env, 1);
                var tool = overlay.ToolChangeVM.SelectedToolDisplay;
                // An edit to a property of the selected display is enough to mark the overlay as
                // changed.
                tool.ToolInfo.SerialNumber = "TW-0001-B";
                Assert.True(overlay.IsChanged);

                overlay.SaveChangesCommand.Execute(null);

                // The saved tool comes back as a reload, so the test waits until
                // SelectedToolDisplay is a new, non-null object rather than the one it edited.
                TestEnvironment.WaitFor(() => overlay.ToolChangeVM.SelectedToolDisplay != tool && overlay.ToolChangeVM.SelectedToolDisplay != null);
                Assert.Equal("TW-0001-B", overlay.ToolChangeVM.SelectedToolDisplay.ToolInfo.SerialNumber);
                // The user-defined value A3 must survive the save and reload, not only the edited
                // serial number.
                Assert.Equal("A3", overlay.ToolChangeVM.SelectedToolDisplay.ToolInfo.UserDefinedValues["UserDefined01"]);
                Assert.False(overlay.IsChanged);
                // Only this overlay is stacked: a save by the current user opens no warning,
                // unlike the foreign update below.
                Assert.Same(overlay, env.Info.Overlays.Single());
            }
        }

        [Fact]
        public void UndoReloadsFromTheDatabase()
        {
            using (var env = new TestEnvironment())
            {
                var overlay = Open(env, 1);
                overlay.ToolChangeVM.SelectedToolDisplay.ToolInfo.SerialNumber = "typo";

                // Undo needs no wait: the stored TW-0001 is back as soon as the command returns.
                overlay.UndoChangesCommand.Execute(null);

                Assert.Equal("TW-0001", overlay.ToolChangeVM.SelectedToolDisplay.ToolInfo.SerialNumber);
                Assert.False(overlay.IsChanged);
                Assert.Same(overlay, env.Info.Overlays.Single());
            }
        }

        [Fact]
        public void ForeignUpdateWhileEditingWarnsThenReloads()
        {
            using (var env = new TestEnvironment())
            {
                var overlay = Open(env, 1);
                overlay.ToolChangeVM.SelectedToolDisplay.ToolInfo.SerialNumber = "mine";
                using (DbConnection connection = DalFactory.GetDbConnection(env.Db))
                {
                    connection.Open();
                    var other = new ToolDisplayGetter(connection, env.Info.UserDefinedFieldCache).GetByPrimaryKey(1);
                    other.ToolInfo.SerialNumber = "theirs";
                    // The competing change goes through the service as employee 2, so
                    // ToolUpdateEvent reaches the overlay while its own edit is unsaved.
                    env.Service.ToolUpdate(other.WcfUpdate(DateTime.UtcNow, new WcfEmployee { Id = 2 }));
                }

                TestEnvironment.WaitFor(() => overlay.ToolChangeVM.SelectedToolDisplay?.ToolInfo.SerialNumber == "theirs");
                // The overlay drops its unsaved edit in favour of the other value and stacks a
                // MessageOverlayVM saying the changes were lost.
                var warning = Assert.IsType<MessageOverlayVM>(env.Info.Overlays.Last());
                Assert.Equal(GUIStrings.UpdateWhileEditingLoseChanges, warning.Message);
                Assert.False(overlay.IsChanged);
            }
        }

        [Fact]
        public void ToolNotInTheDatabaseIsNotShownAndToolGoneClosesTheOverlay()
        {
            using (var env = new TestEnvironment())
            {
                // Tool 999 is not in the data, so Launch adds no overlay at all.
                Open(env, 999);
                Assert.Empty(env.Info.Overlays);

                var overlay = Open(env, 2);
                using (DbConnection connection = DalFactory.GetDbConnection(env.Db))
                {
                    using (var command = connection.CreateCommand())
                    {
                        connection.Open();
                        // The row is deleted directly in the database, which bypasses the service,
                        // so no event is published for it.
                        command.CommandText = "DELETE FROM Tools WHERE Id = 2";
                        command.ExecuteNonQuery();
                    }
                }

                // The test publishes the update for tool 2 by hand to make the overlay reload a
                // tool that no longer exists.
                env.Events.GetEvent<ToolUpdateEvent>().Publish(new List<int> { 2 });

                // Reloading a tool that is gone closes the overlay and clears its selection.
                TestEnvironment.WaitFor(() => env.Info.Overlays.Count == 0);
                Assert.Null(overlay.ToolChangeVM.SelectedToolDisplay);
            }
        }

        [Fact]
        public void MasterToolSwapRefusedWithUnsavedEditsOrSwapBarredBehaviour()
        {
            using (var env = new TestEnvironment())
            {
                var edited = Open(env, 1);
                edited.ToolChangeVM.SelectedToolDisplay.ToolInfo.SerialNumber = "edited";
                edited.ChangeMasterToolCommand.Execute(null);
                // Unsaved edits block the master tool swap before any picker opens.
                Assert.Equal(GUIStrings.SaveChangesFirst, Assert.IsType<MessageOverlayVM>(env.Info.Overlays.Last()).Message);

                // The edited overlay stays open beneath this one, so Overlays.Last() is always the
                // newest message.
                var consumable = Open(env, 3);
                consumable.ChangeMasterToolCommand.Execute(null);
                var message = Assert.IsType<MessageOverlayVM>(env.Info.Overlays.Last()).Message;
                Assert.StartsWith(GUIStrings.NotSupported, message);
                // The refusal names the master tool's kind after the NotSupported text, and no
                // ScreenManagerOverlayVM picker is opened for either tool.
                Assert.Contains("Consumable", message);
                Assert.DoesNotContain(env.Info.Overlays, o => o is ScreenManagerOverlayVM);
            }
        }

        [Fact]
        public void SwapPicksASwappableMasterToolAndReloadsWithIt()
        {
            using (var env = new TestEnvironment())
            {
                var overlay = Open(env, 2);
                overlay.ChangeMasterToolCommand.Execute(null);
                var picker = Assert.IsType<ScreenManagerOverlayVM>(env.Info.Overlays.Last());
                var choices = picker.Manager.GetScreenObjects();
                // Only the calibrated and returnable master tools, 1 and 2, are offered;
                // consumable 3 is left out, while the tool's own master tool 2 is included.
                Assert.Equal(new[] { 1, 2 }, choices.Select(c => c.Id).OrderBy(i => i));

                // Picking closes the picker, leaving only the overlay, which then reloads tool 2
                // under master tool 1 with part number TW-100.
                picker.PickCommand.Execute(choices.Single(c => c.Id == 1));

                Assert.Same(overlay, env.Info.Overlays.Single());
                TestEnvironment.WaitFor(() => overlay.ToolChangeVM.SelectedToolDisplay?.MasterTool.Id == 1);
                Assert.Equal("TW-100", overlay.ToolChangeVM.SelectedToolDisplay.MasterTool.PartNumber);
            }
        }
    }
}
