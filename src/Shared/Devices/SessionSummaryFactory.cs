/*
 * Builds the view models for the end-of-session summary overlay, one factory method per kind of
 * session: issue, drop-off, pick-up, delivery, receipt and personal-tool deletion. Each method
 * counts its input into one or more SummaryBlockInfo entries, each holding a title, two sound
 * files, a total and, where given, durable, consumable and personal breakdowns. It then passes
 * them to SessionSummaryOverlayVM with status and maintenance change counts, a timeout, a close
 * callback and an optional receipt-print callback.
 */
using System.Collections.Generic;
using System.Linq;
using ToolControlDatabase.DisplayClasses;
using ToolControlGUI.PersonalTools;
using ToolControlGUI.Tools.InProcess;
using ToolControlSystem.Enums;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.Shared.Devices
{
public static class SessionSummaryFactory
{
public static SessionSummaryOverlayVM CreateToolIssueSessionSummaryVM(List<WcfToolChangeUpdate> theUpdate, IDisplayManagerInfo info, List<IToolDisplay> confirmedTools = null, int timeoutSeconds = 5, System.Action callback = null, System.Action printReceiptCallback = null)
{
// These counts tally updates, not units: a durable update with QuantityToIssue 2 and
// QuantityToReturn 1 adds one to toolIssuedCount and one to toolReturnedCount. An update whose
// IssuedTool is null makes IsDurable() compare as null, so it falls into none of the four counts.
var toolIssuedCount = theUpdate.Count(t => t.IssuedToolChange?.IssuedTool?.IssueBehavior.IsDurable() == true && t.IssuedToolChange?.QuantityToIssue > 0);
var consumableIssuedCount = theUpdate.Count(t => t.IssuedToolChange?.IssuedTool?.IssueBehavior.IsDurable() == false && t.IssuedToolChange?.QuantityToIssue > 0);
var toolReturnedCount = theUpdate.Count(t => t.IssuedToolChange?.IssuedTool?.IssueBehavior.IsDurable() == true && t.IssuedToolChange?.QuantityToReturn > 0);
var consumableReturnedCount = theUpdate.Count(t => t.IssuedToolChange?.IssuedTool?.IssueBehavior.IsDurable() == false && t.IssuedToolChange?.QuantityToReturn > 0);
var summaryBlocksInfo = new List<SessionSummaryOverlayVM.SummaryBlockInfo>
{
new SessionSummaryOverlayVM.SummaryBlockInfo(GUIStrings.ToolIssue, SoundFiles.TC_IssuedCount_tool, SoundFiles.TC_IssuedCount_tool_, toolIssuedCount + consumableIssuedCount, toolIssuedCount,
consumableIssuedCount),
new SessionSummaryOverlayVM.SummaryBlockInfo(GUIStrings.ToolReturn, SoundFiles.TC_ReturnedCount_tool, SoundFiles.TC_ReturnedCount_tool_,
consumableReturnedCount + toolReturnedCount, toolReturnedCount, consumableReturnedCount)
};
// The confirm block is added only when confirmedTools is non-null and non-empty, so the overlay
// otherwise has just the issue and return blocks.
if (confirmedTools?.Count > 0)
{
var tools = confirmedTools.Count(t => t is ToolDisplay toolDisplay && toolDisplay.MasterTool.IssueBehavior.IsDurable());
var consumable = confirmedTools.Count(t => t is ToolDisplay toolDisplay && !toolDisplay.MasterTool.IssueBehavior.IsDurable());
// Items that are not ToolDisplay reach this block's totals only through IsPersonalTool.
var personalTools = confirmedTools.Count(t => t.IsPersonalTool);
summaryBlocksInfo.Add(new SessionSummaryOverlayVM.SummaryBlockInfo(GUIStrings.Confirm, SoundFiles.TC_ConfirmedCount_tool, SoundFiles.TC_ConfirmedCount_tool_,
tools + consumable + personalTools, tools, consumable, personalTools));
}
// This counts every status and maintenance change across all updates, so one update with three
// status changes contributes three.
var toolStatusCount = theUpdate.SelectMany(u => u.ToolStatusChanges).Count();
var toolMaintenacedCount = theUpdate.SelectMany(u => u.ToolMaintenanceChanges).Count();
return new SessionSummaryOverlayVM(summaryBlocksInfo, info, toolStatusCount, toolMaintenacedCount, timeoutSeconds, callback, printReceiptCallback);
}
public static SessionSummaryOverlayVM CreateToolDropOffSessionSumaryVM(List<IDropOffToolDisplay> tools, IDisplayManagerInfo info, System.Action printReceiptCallback = null, int timeoutSeconds = 10, System.Action callback = null)
{
var personalToolCount = tools.Where(x => x.IsPersonalTool)
.Count();
var toolsReturnedCount = 0;
var toolsConsumedCount = 0;
var toolsStatusCount = 0;
// Personal tools are left out of the loop because personalToolCount already covers them. The block
// total uses tools.Count(), which also counts any item that is not a DropOffToolDisplay.
foreach (var tool in tools.Where(x => !x.IsPersonalTool))
{
if (tool is DropOffToolDisplay dropOffTool)
{
if (dropOffTool.MasterTool.IssueBehavior.IsDurable())
{
toolsReturnedCount++;
}
else
{
toolsConsumedCount++;
}
// Only statuses flagged IsChanged are counted, and only for non-personal DropOffToolDisplay items.
toolsStatusCount += dropOffTool.ToolStatusesCollection.Count(x => x.IsChanged);
}
}
var summaryBlocksInfo = new List<SessionSummaryOverlayVM.SummaryBlockInfo>
{
new SessionSummaryOverlayVM.SummaryBlockInfo(GUIStrings.DroppedOff, SoundFiles.TC_RedSlotCount_tool, SoundFiles.TC_RedSlotCount_tool_, tools.Count(), toolsReturnedCount,
toolsConsumedCount, personalToolCount)
};
// Drop-off passes zero maintenance changes, so only the status count reaches the overlay.
return new SessionSummaryOverlayVM(summaryBlocksInfo, info, toolsStatusCount, 0, timeoutSeconds, callback, printReceiptCallback);
}
public static SessionSummaryOverlayVM CreateToolPickUpSessionSumaryVM(List<ToolDisplayBag> bags, IDisplayManagerInfo info, System.Action printReceiptCallback = null, int timeoutSeconds = 10, System.Action callback = null)
{
var summaryBlocksInfo = new List<SessionSummaryOverlayVM.SummaryBlockInfo>();
// Both pick-up blocks carry only a total plus custom text, so no durable or consumable breakdown
// is shown. The first counts bags and the second sums NumberOfToolsInBag over them.
summaryBlocksInfo.Add(new SessionSummaryOverlayVM.SummaryBlockInfo(GUIStrings.TrackingBags, SoundFiles.TC_CancelledBags_tool, SoundFiles.TC_CancelledBags_tool_,
bags.Count(), customText: GUIStrings.CustomPickedUpBags));
summaryBlocksInfo.Add(new SessionSummaryOverlayVM.SummaryBlockInfo(GUIStrings.Tools, SoundFiles.TC_CancelledBags_tool, SoundFiles.TC_CancelledBags_tool_,
bags.Sum(bag => bag.NumberOfToolsInBag), customText: GUIStrings.CustomPickedUpTools));
return new SessionSummaryOverlayVM(summaryBlocksInfo, info, 0, 0, timeoutSeconds, callback, printReceiptCallback);
}
/// <summary>
/// The counting matches the drop-off method, and only the title and sound files differ.
/// </summary>
public static SessionSummaryOverlayVM CreateToolDeliverySessionSumaryVM(List<IDropOffToolDisplay> tools, IDisplayManagerInfo info, System.Action printReceiptCallback = null, int timeoutSeconds = 10, System.Action callback = null)
{
var personalToolCount = tools.Where(x => x.IsPersonalTool)
.Count();
var toolsReturnedCount = 0;
var toolsConsumedCount = 0;
var toolsStatusCount = 0;
foreach (var tool in tools.Where(x => !x.IsPersonalTool))
{
if (tool is DropOffToolDisplay dropOffTool)
{
if (dropOffTool.MasterTool.IssueBehavior.IsDurable())
{
toolsReturnedCount++;
}
else
{
toolsConsumedCount++;
}
toolsStatusCount += dropOffTool.ToolStatusesCollection.Count(x => x.IsChanged);
}
}
var summaryBlocksInfo = new List<SessionSummaryOverlayVM.SummaryBlockInfo>
{
new SessionSummaryOverlayVM.SummaryBlockInfo(GUIStrings.Delivered, SoundFiles.TC_PutAwayCount_tool, SoundFiles.TC_PutAwayCount_tool_, tools.Count(), toolsReturnedCount,
toolsConsumedCount, personalToolCount)
};
return new SessionSummaryOverlayVM(summaryBlocksInfo, info, toolsStatusCount, 0, timeoutSeconds, callback, printReceiptCallback);
}
/// <summary>
/// personalToolCount is supplied by the caller because personal tools are not part of the tools
/// list.
/// </summary>
public static SessionSummaryOverlayVM CreateToolReceiptSessionSumaryVM(List<WcfToolDisplay> tools, IDisplayManagerInfo info, int personalToolCount,
System.Action printReceiptCallback = null, int timeoutSeconds = 10, System.Action callback = null)
{
// Separate tools in toolsReceivedCount & consumablesReceivedCount
var toolsReceivedCount = 0;
var consumablesReceivedCount = 0;
foreach (var tool in tools)
{
if (tool.MasterTool.IssueBehavior.IsDurable())
{
toolsReceivedCount++;
}
else
{
consumablesReceivedCount++;
}
}
var summaryBlocksInfo = new List<SessionSummaryOverlayVM.SummaryBlockInfo>
{
new SessionSummaryOverlayVM.SummaryBlockInfo(GUIStrings.Received, SoundFiles.TC_ReceivedCount_tool, SoundFiles.TC_ReceivedCount_tool_, tools.Count() + personalToolCount,
toolsReceivedCount, consumablesReceivedCount, personalToolCount)
};
return new SessionSummaryOverlayVM(summaryBlocksInfo, info, 0, 0, timeoutSeconds, callback, printReceiptCallback);
}
public static SessionSummaryOverlayVM CreatePersonalToolsDeletedSessionSumaryVM(List<DropOffPersonalTool> tools, IDisplayManagerInfo info,
int timeoutSeconds = 15, System.Action callback = null)
{
var personalToolCount = tools.Count();
var toolsReceivedCount = 0;
var consumablesReceivedCount = 0;
// Both received counts stay zero, so the block shows deleted personal tools only, with the total
// equal to personalToolCount.
var summaryBlocksInfo = new List<SessionSummaryOverlayVM.SummaryBlockInfo>
{
new SessionSummaryOverlayVM.SummaryBlockInfo(GUIStrings.Deleted, SoundFiles.TC_ReturningDeletedTools, SoundFiles.TC_ReturningDeletedTools_, tools.Count(),
toolsReceivedCount, consumablesReceivedCount, personalToolCount)
};
// No receipt-print callback is passed for deletions, unlike the other methods.
return new SessionSummaryOverlayVM(summaryBlocksInfo, info, 0, 0, timeoutSeconds, callback, null);
}
}
}
