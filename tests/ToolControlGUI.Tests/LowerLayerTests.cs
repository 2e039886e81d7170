using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using Common;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;
using Xunit;

namespace ToolControlGUI.Tests
{
    [Collection("Log.LogFolder")]
    public class LowerLayerTests
    {
        [Fact]
        public void GetRangeOfLogsReturnsTheExistingFilesOfTheRequestedDays()
        {
            string oldFolder = Log.LogFolder;
            Log.LogFolder = Path.Combine(Path.GetTempPath(), "ToolControlGUI.Logs." + Guid.NewGuid().ToString("N"));
            try
            {
                DateTime today = DateTime.Now;
                Log.Write("entry of today");
                string todayFile = Assert.Single(Log.GetRangeOfLogs(today, today));
                Assert.Contains("entry of today", File.ReadAllText(todayFile));
                string threeDaysAgo = todayFile.Replace(today.ToString("yyyyMMdd"), today.AddDays(-3).ToString("yyyyMMdd"));
                File.WriteAllText(threeDaysAgo, "old");

                Assert.Equal(new[] { threeDaysAgo, todayFile }, Log.GetRangeOfLogs(today.AddDays(-5), today));
                // A range of whole days ends at the next midnight, which is left out.
                Assert.Equal(new[] { threeDaysAgo }, Log.GetRangeOfLogs(today.Date.AddDays(-3), today.Date.AddDays(-2)));
                Assert.Empty(Log.GetRangeOfLogs(today.AddDays(-2), today.AddDays(-1)));
            }
            finally
            {
                Directory.Delete(Log.LogFolder, true);
                Log.LogFolder = oldFolder;
            }
        }

        [Theory]
        [InlineData(IssueBehavior.Returnable, true, true)]
        [InlineData(IssueBehavior.Calibrated, true, true)]
        [InlineData(IssueBehavior.Kit, true, false)]
        [InlineData(IssueBehavior.Consumable, false, false)]
        public void IssueBehaviorRules(IssueBehavior behavior, bool durable, bool swappable)
        {
            Assert.Equal(durable, behavior.IsDurable());
            Assert.Equal(swappable, behavior.ValidToSwapForToolInstance());
        }

        [Fact]
        public void AggregatorRunsSubscribersOnTheirThreadUntilUnsubscribed()
        {
            IEventAggregator events = new EventAggregator();
            ToolUpdateEvent toolEvent = events.GetEvent<ToolUpdateEvent>();
            Assert.Same(toolEvent, events.GetEvent<ToolUpdateEvent>());
            var inline = new List<int>();
            Action<List<int>> onInline = ids => inline.AddRange(ids);
            int backgroundThread = 0;
            var backgroundDone = new ManualResetEventSlim();
            toolEvent.Subscribe(onInline, true);
            toolEvent.Subscribe(ids => { backgroundThread = Environment.CurrentManagedThreadId; backgroundDone.Set(); }, ThreadOption.BackgroundThread, true);

            toolEvent.Publish(new List<int> { 7 });
            Assert.Equal(new[] { 7 }, inline);
            Assert.True(backgroundDone.Wait(5000));
            Assert.NotEqual(Environment.CurrentManagedThreadId, backgroundThread);

            toolEvent.Unsubscribe(onInline);
            toolEvent.Publish(new List<int> { 8 });
            Assert.Equal(new[] { 7 }, inline);
        }

        [Fact]
        public void ClearAndAddRangeReplacesItemsWithOneReset()
        {
            var list = new ObservableCollectionRange<int>(new[] { 1, 2 });
            var changes = new List<NotifyCollectionChangedAction>();
            list.CollectionChanged += (s, e) => changes.Add(e.Action);

            list.ClearAndAddRange(new[] { 3, 4, 5 });

            Assert.Equal(new[] { 3, 4, 5 }, list);
            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset }, changes);
        }
    }
}
