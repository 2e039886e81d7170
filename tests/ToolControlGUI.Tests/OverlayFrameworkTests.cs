/*
 * Checks that an exception thrown by an overlay command becomes a message overlay stacked on top
 * of that overlay. Dismissing the message must leave the original overlay alone on the stack, and
 * cancelling it must empty the stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Composite.Events;
using ToolControlGUI.Shared;
using ToolControlGUI.Shared.Devices;
using Xunit;

namespace ToolControlGUI.Tests
{
    public class OverlayFrameworkTests
    {
        /// <summary>
        /// Only the event aggregator is real. There is no database or service, which is enough for
        /// overlays.
        /// </summary>
        private static DisplayManagerInfo NewInfo() => new DisplayManagerInfo(null, new EventAggregator(), null, null);

        [Fact]
        public void FailingCommandShowsMessageOverTheOverlay()
        {
            var info = NewInfo();
            var summary = new SessionSummaryOverlayVM(new List<SessionSummaryOverlayVM.SummaryBlockInfo>(), info, timeoutSeconds: 0,
                printReceiptCallback: () => throw new InvalidOperationException("Printer offline"));
            summary.Launch();
            Assert.Same(summary, info.Overlays.Single());

            summary.PrintReceiptCommand.Execute(null);

            var message = Assert.IsType<MessageOverlayVM>(info.Overlays.Last());
            // The message overlay shows the exception's own message text.
            Assert.Equal("Printer offline", message.Message);
            Assert.Equal(2, info.Overlays.Count);
            message.OkCommand.Execute(null);
            Assert.Same(summary, info.Overlays.Single());
            summary.CancelCommand.Execute(null);
            Assert.Empty(info.Overlays);
        }
    }
}
