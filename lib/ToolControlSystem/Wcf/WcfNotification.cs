using System;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A notification subscription of an employee or group for tool events at a location.
    /// </summary>
    [Serializable]
    public class WcfNotification : ILoggable
    {
        public int Id { get; set; }
        public int SourceLocationId { get; set; }
        public int? DestEmployeeId { get; set; }
        public int? DestGroupId { get; set; }
        public ToolStatuses[] EmailEvents { get; set; }
        public ToolStatuses[] TextEvents { get; set; }

        public string LogInfo() => $"WcfNotification Id={Id} SourceLocationId={SourceLocationId}";
    }
}
