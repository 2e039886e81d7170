using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A device and the inventory location it serves.
    /// </summary>
    [Serializable]
    public class WcfDevice : ILoggable
    {
        public int Id { get; set; }
        public string SerialNumber { get; set; }
        public int InventoryLocationId { get; set; }

        public string LogInfo() => $"WcfDevice Id={Id} SerialNumber={SerialNumber}";
    }
}
