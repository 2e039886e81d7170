/*
 * A serializable record with only an Id, which LogInfo reports as "WcfDefaultTool Id=n".
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfDefaultTool : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfDefaultTool Id={Id}";
    }
}
