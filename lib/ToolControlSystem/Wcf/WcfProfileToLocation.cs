using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// Gives an employee or group (OwnerId) a profile at a location.
    /// </summary>
    [Serializable]
    public class WcfProfileToLocation : ILoggable
    {
        public int Id { get; set; }
        public int OwnerId { get; set; }
        public int LocationId { get; set; }
        public int ProfileId { get; set; }

        public string LogInfo() => $"WcfProfileToLocation Id={Id} OwnerId={OwnerId}";
    }
}
