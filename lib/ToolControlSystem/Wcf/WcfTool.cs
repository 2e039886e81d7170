using System;
using System.Collections.Generic;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A tool instance; UserDefinedValues maps a user-defined field's column name to its value.
    /// </summary>
    [Serializable]
    public class WcfTool : ILoggable
    {
        public int Id { get; set; }
        public int MasterToolId { get; set; }
        public int LocationId { get; set; }
        public int? ParentToolID { get; set; }
        public int? DeviceLocationID { get; set; }
        public string SerialNumber { get; set; }
        public bool Deactivated { get; set; }
        public Dictionary<string, string> UserDefinedValues { get; set; }

        public string LogInfo() => $"WcfTool Id={Id} SerialNumber={SerialNumber}";
    }
}
