using System.Collections.Generic;
using ToolControlDatabase.DisplayClasses;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.Tools.InProcess
{
    /// <summary>
    /// A tool of the database dropped off or delivered in a device session; status edits show as changes.
    /// </summary>
    public class DropOffToolDisplay : ToolDisplay, IDropOffToolDisplay
    {
        public DropOffToolDisplay(ToolDisplayCache cache, WcfTool toolInfo, WcfMasterTool masterTool, List<WcfIssuedTool> issuedTools,
            List<WcfToolStatus> toolStatuses, bool showDetailedInformation)
            : base(cache, toolInfo, masterTool, issuedTools, toolStatuses, showDetailedInformation)
        {
        }
    }
}
