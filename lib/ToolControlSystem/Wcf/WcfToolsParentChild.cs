/*
 * Serializable record holding only an Id; LogInfo prints the type name and that Id.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfToolsParentChild : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfToolsParentChild Id={Id}";
    }
}
