/*
 * Checks two rules below the GUI. The first is how Log.GetRangeOfLogs picks daily log files by
 * date range, using a temporary log folder. The second is the IssueBehavior rules for whether a
 * behavior is durable and whether it may be swapped for a tool instance. The class is in the
 * Log.LogFolder collection, so xUnit does not run it alongside the other tests that change that
 * static folder.
 */
using System;
using System.IO;
using Common;
using ToolControlSystem.Enums;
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
            // A fresh folder named with a new GUID keeps this test's files apart from any other
            // logs.
            Log.LogFolder = Path.Combine(Path.GetTempPath(), "ToolControlGUI.Logs." + Guid.NewGuid().ToString("N"));
            try
            {
                DateTime today = DateTime.Now;
                Log.Write("entry of today");
                string todayFile = Assert.Single(Log.GetRangeOfLogs(today, today));
                Assert.Contains("entry of today", File.ReadAllText(todayFile));
                // The name of the file three days back is made by swapping the date digits in
                // today's file name.
                string threeDaysAgo = todayFile.Replace(today.ToString("yyyyMMdd"), today.AddDays(-3).ToString("yyyyMMdd"));
                File.WriteAllText(threeDaysAgo, "old");

                // A five-day range returns both files, oldest first.
                Assert.Equal(new[] { threeDaysAgo, todayFile }, Log.GetRangeOfLogs(today.AddDays(-5), today));
                // A range of whole days ends at the next midnight, which is left out.
                Assert.Equal(new[] { threeDaysAgo }, Log.GetRangeOfLogs(today.Date.AddDays(-3), today.Date.AddDays(-2)));
                // No file exists for those two days, so the result is empty.
                Assert.Empty(Log.GetRangeOfLogs(today.AddDays(-2), today.AddDays(-1)));
            }
            finally
            {
                // The folder is deleted before the old path is restored, because Log.LogFolder
                // still points at it.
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
    }
}
