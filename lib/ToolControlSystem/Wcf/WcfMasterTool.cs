using System;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A master tool (part number) that tool instances belong to.
    /// </summary>
    [Serializable]
    public class WcfMasterTool : ILoggable
    {
        public int Id { get; set; }
        public string PartNumber { get; set; }
        public string Description { get; set; }
        public IssueBehavior IssueBehavior { get; set; }

        public string LogInfo() => $"WcfMasterTool Id={Id} PartNumber={PartNumber}";
    }
}
