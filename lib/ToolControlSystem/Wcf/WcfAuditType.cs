/*
 * A serializable record with only an Id, which LogInfo reports as "WcfAuditType Id=5".
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfAuditType : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfAuditType Id={Id}";
    }
}
