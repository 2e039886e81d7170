using System;
using System.Collections.Generic;
using ToolControlSystem.Enums;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// What a device session changed on one tool: its issue/return line and its status and maintenance entries.
    /// </summary>
    [Serializable]
    public class WcfToolChangeUpdate
    {
        public WcfIssuedToolChange IssuedToolChange { get; set; }
        public List<WcfToolStatus> ToolStatusChanges { get; set; } = new List<WcfToolStatus>();
        public List<WcfToolMaintenance> ToolMaintenanceChanges { get; set; } = new List<WcfToolMaintenance>();
    }

    /// <summary>
    /// Quantities of one tool issued and returned in a session.
    /// </summary>
    [Serializable]
    public class WcfIssuedToolChange
    {
        public WcfChangedTool IssuedTool { get; set; }
        public int QuantityToIssue { get; set; }
        public int QuantityToReturn { get; set; }
    }

    /// <summary>
    /// The tool an issue/return line is for.
    /// </summary>
    [Serializable]
    public class WcfChangedTool
    {
        public IssueBehavior IssueBehavior { get; set; }
    }
}
