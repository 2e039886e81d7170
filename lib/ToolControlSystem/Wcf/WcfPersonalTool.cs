/*
 * Serializable record holding just an Id, written by LogInfo after the type name.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfPersonalTool : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfPersonalTool Id={Id}";
    }
}
