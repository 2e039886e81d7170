using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A tool status type.
    /// </summary>
    [Serializable]
    public class WcfStatusType : ILoggable
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsAlert { get; set; }
        /// <summary>
        /// A tool with an active status of this type needs verifying or confirming by a user.
        /// </summary>
        public bool NeedsVerification { get; set; }

        public string LogInfo() => $"WcfStatusType Id={Id} Name={Name}";
    }
}
