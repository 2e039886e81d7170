/*
 * Tests SessionSummaryFactory, which builds summary overlays for tool issue, drop-off, delivery,
 * receipt, pick-up and deleted personal tools. The tests check the title and the total, durable,
 * consumable and personal counts of each block, the sound cues raised on launch, and how printing,
 * cancelling and timing out close the overlay. The constructor loads tools 1 to 3 and a display
 * cache from a TestEnvironment database and then closes it. The tests use those loaded objects,
 * and mInfo has no database or service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using ToolControlDatabase;
using ToolControlDatabase.DisplayClasses;
using ToolControlDatabase.Getters;
using ToolControlGUI.PersonalTools;
using ToolControlGUI.Shared;
using ToolControlGUI.Shared.Devices;
using ToolControlGUI.Shared.Views;
using ToolControlGUI.Tools.InProcess;
using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;
using Xunit;

namespace ToolControlGUI.Tests
{
    public class SessionSummaryTests
    {
        // Tools 1 (calibrated) and 2 (returnable) are durable, tool 3 is consumable; there are three status types.
        private readonly List<ToolDisplay> mTools;
        private readonly ToolDisplayCache mCache;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty overlay
        /// list and event aggregator.
        /// </summary>
        private readonly DisplayManagerInfo mInfo = new DisplayManagerInfo(null, new EventAggregator(), null, null);

        public SessionSummaryTests()
        {
            using (var env = new TestEnvironment())
            {
                using (var connection = DalFactory.GetDbConnection(env.Db))
                {
                    connection.Open();
                    mCache = new ToolDisplayCache(connection, null);
                    // The getter shares mCache, the same cache that DropOff below passes to each
                    // drop-off display.
                    var getter = new ToolDisplayGetter(connection, mCache, null);
                    mTools = new[] { 1, 2, 3 }.Select(getter.GetByPrimaryKey).ToList();
                }
            }
        }

        /// <summary>
        /// Builds one change line. A null behavior leaves out the issued change, so the line
        /// carries only status and maintenance changes. The status and maintenance counts become
        /// that many records with Ids from 1 upward.
        /// </summary>
        private static WcfToolChangeUpdate Line(IssueBehavior? behavior, int issue, int ret, int statuses = 0, int maintenances = 0)
        {
            return new WcfToolChangeUpdate
            {
                IssuedToolChange = behavior == null ? null : new WcfIssuedToolChange { IssuedTool = new WcfChangedTool { IssueBehavior = behavior.Value }, QuantityToIssue = issue, QuantityToReturn = ret },
                ToolStatusChanges = Enumerable.Range(1, statuses).Select(i => new WcfToolStatus { Id = i }).ToList(),
                ToolMaintenanceChanges = Enumerable.Range(1, maintenances).Select(i => new WcfToolMaintenance { Id = i }).ToList()
            };
        }

        /// <summary>
        /// Each of the first changedStatuses status toggles is made active, and each active toggle
        /// counts as one status change in the summary.
        /// </summary>
        private DropOffToolDisplay DropOff(ToolDisplay tool, int changedStatuses)
        {
            var dropOff = new DropOffToolDisplay(mCache, tool.ToolInfo, tool.MasterTool, new List<WcfIssuedTool>(), new List<WcfToolStatus>(), false);
            foreach (var status in dropOff.ToolStatusesCollection.Take(changedStatuses))
            {
                status.IsActive = true;
            }
            return dropOff;
        }

        private static void AssertBlock(SessionSummaryOverlayVM.SummaryBlockInfo block, string title, int total, int? durable, int? consumable, int? personal)
        {
            // Comparing the values as one tuple makes a failure show all five values together. A
            // null count means the block does not split that kind of tool out.
            Assert.Equal((title, total, durable, consumable, personal), (block.Title, block.TotalCount, block.DurableCount, block.ConsumableCount, block.PersonalCount));
        }

        private List<SoundInfo> Cues()
        {
            var cues = new List<SoundInfo>();
            // The cues are taken on the publishing thread, so the list is filled before Launch
            // returns. The last argument keeps the subscription alive while the test runs.
            mInfo.EventManager.GetEvent<SoundRequestEvent>().Subscribe(cues.Add, ThreadOption.PublisherThread, true);
            return cues;
        }

        [Fact]
        public void ToolIssueSummaryCountsLinesStatusesAndMaintenance()
        {
            var lines = new List<WcfToolChangeUpdate>
            {
                Line(IssueBehavior.Calibrated, 3, 0, statuses: 2, maintenances: 1),
                Line(IssueBehavior.Consumable, 1, 2),
                Line(IssueBehavior.Returnable, 0, 1),
                Line(null, 0, 0, statuses: 1)
            };
            // Blocks count lines, not quantities. Issue: the calibrated line (3) and the
            // consumable line (1) give total 2, durable 1, consumable 1. Return: consumable (2)
            // and returnable (1) give the same counts. Status changes are 2 + 1 = 3, and
            // maintenance changes are 1.
            var vm = SessionSummaryFactory.CreateToolIssueSessionSummaryVM(lines, mInfo, new List<IToolDisplay>());
            // With an empty confirmed list there is no Confirm block.
            Assert.Equal(2, vm.SummaryBlocks.Count);
            AssertBlock(vm.SummaryBlocks[0], "Tool issue", 2, 1, 1, null);
            AssertBlock(vm.SummaryBlocks[1], "Tool return", 2, 1, 1, null);
            Assert.Equal(3, vm.StatusChangeCount);
            Assert.Equal(1, vm.MaintenanceChangeCount);

            var confirmed = new List<IToolDisplay> { mTools[0], mTools[1], mTools[2], new DropOffPersonalTool() };
            vm = SessionSummaryFactory.CreateToolIssueSessionSummaryVM(lines, mInfo, confirmed);
            // Confirm counts tools 1 and 2 as durable, tool 3 as consumable and the personal tool
            // as personal, which gives a total of 4.
            AssertBlock(vm.SummaryBlocks[2], "Confirm", 4, 2, 1, 1);
        }

        [Fact]
        public void DropOffDeliveryReceiptPickUpAndDeletedSummaries()
        {
            // Tool 1 has 2 active statuses and tool 3 has 1, so the status count is 3. The
            // personal tool adds to the personal count.
            var items = new List<IDropOffToolDisplay> { DropOff(mTools[0], 2), DropOff(mTools[2], 1), new DropOffPersonalTool() };
            var dropOff = SessionSummaryFactory.CreateToolDropOffSessionSumaryVM(items, mInfo);
            AssertBlock(Assert.Single(dropOff.SummaryBlocks), "Dropped off", 3, 1, 1, 1);
            Assert.Equal(3, dropOff.StatusChangeCount);
            Assert.Equal(0, dropOff.MaintenanceChangeCount);
            var delivery = SessionSummaryFactory.CreateToolDeliverySessionSumaryVM(items, mInfo);
            AssertBlock(Assert.Single(delivery.SummaryBlocks), "Delivered", 3, 1, 1, 1);
            Assert.Equal(3, delivery.StatusChangeCount);

            var received = new List<WcfToolDisplay> { new WcfToolDisplay { MasterTool = mTools[1].MasterTool }, new WcfToolDisplay { MasterTool = mTools[2].MasterTool } };
            // The two received tools are one returnable and one consumable. The third argument, 2,
            // is the personal count, so the total is 1 + 1 + 2 = 4.
            var receipt = SessionSummaryFactory.CreateToolReceiptSessionSumaryVM(received, mInfo, 2);
            AssertBlock(Assert.Single(receipt.SummaryBlocks), "Received", 4, 1, 1, 2);

            var bag = new ToolDisplayBag();
            bag.Tools.AddRange(mTools);
            // The empty bag still counts as a tracking bag, so there are 2 bags but only 3 tools.
            var pickUp = SessionSummaryFactory.CreateToolPickUpSessionSumaryVM(new List<ToolDisplayBag> { bag, new ToolDisplayBag() }, mInfo);
            AssertBlock(pickUp.SummaryBlocks[0], "Tracking bags", 2, null, null, null);
            AssertBlock(pickUp.SummaryBlocks[1], "Tools", 3, null, null, null);
            Assert.Equal("{0} tools picked up", pickUp.SummaryBlocks[1].SoundCustomFormat);

            var deleted = SessionSummaryFactory.CreatePersonalToolsDeletedSessionSumaryVM(new List<DropOffPersonalTool> { new DropOffPersonalTool(), new DropOffPersonalTool() }, mInfo);
            // Durable and consumable are 0 here rather than null. No print callback is passed, so
            // printing is disabled.
            AssertBlock(Assert.Single(deleted.SummaryBlocks), "Deleted", 2, 0, 0, 2);
            Assert.False(deleted.PrintReceiptCommand.CanExecute(null));
        }

        [Fact]
        public void ActivateAnnouncesEachNonEmptyBlockWithTheSingularOrPluralCue()
        {
            var cues = Cues();
            var confirmed = new List<IToolDisplay> { mTools[0], mTools[1], mTools[2] };
            // The return block has no lines and raises no cue. Issue with count 1 uses the
            // singular cue and Confirm with count 3 the plural one, and each text is the title
            // followed by its count.
            SessionSummaryFactory.CreateToolIssueSessionSummaryVM(new List<WcfToolChangeUpdate> { Line(IssueBehavior.Returnable, 1, 0) }, mInfo, confirmed).Launch();
            Assert.Equal(new[] { SoundFiles.TC_IssuedCount_tool, SoundFiles.TC_ConfirmedCount_tool_ }, cues.Select(c => c.Sound));
            Assert.Equal(new[] { "Tool issue 1", "Confirm 3" }, cues.Select(c => c.Text));
        }

        [Fact]
        public void PrintReceiptRunsItsCallbackOnceAndCloses()
        {
            int printed = 0, finished = 0;
            // Arguments after the personal count of 1 are a print callback, a 60-second timeout
            // and a finish callback.
            var vm = SessionSummaryFactory.CreateToolReceiptSessionSumaryVM(new List<WcfToolDisplay>(), mInfo, 1, () => printed++, 60, () => finished++);
            vm.Launch();
            Assert.True(vm.PrintReceiptCommand.CanExecute(null));
            vm.PrintReceiptCommand.Execute(null);
            // A single print both runs the callback and closes the overlay, which calls the finish
            // callback once. The command then stays disabled.
            Assert.Equal((1, 1), (printed, finished));
            Assert.False(vm.PrintReceiptCommand.CanExecute(null));
            Assert.Empty(mInfo.Overlays);
        }

        [Fact]
        public void CancelFinishesWithNoFinishType()
        {
            int finished = 0;
            var vm = SessionSummaryFactory.CreateToolDropOffSessionSumaryVM(new List<IDropOffToolDisplay>(), mInfo, null, 60, () => finished++);
            vm.Launch();
            vm.FinishType = OverlayFinishTypes.Finish;
            vm.CancelCommand.Execute(null);
            // Cancel overwrites a FinishType set earlier with None.
            Assert.Equal(OverlayFinishTypes.None, vm.FinishType);
            Assert.Equal(1, finished);
            Assert.Empty(mInfo.Overlays);
        }

        [Fact]
        public void TimeoutClosesTheOverlay()
        {
            var vm = SessionSummaryFactory.CreateToolIssueSessionSummaryVM(new List<WcfToolChangeUpdate>(), mInfo, timeoutSeconds: 1);
            vm.Launch();
            Assert.Single(mInfo.Overlays);
            // WaitFor polls until the one-second timeout has removed the overlay.
            TestEnvironment.WaitFor(() => mInfo.Overlays.Count == 0);
            Assert.Empty(mInfo.Overlays);
            Assert.Equal(OverlayFinishTypes.Timeout, vm.FinishType);
        }
    }
}
