/*
 * Serializable record holding just an Id, which LogInfo writes after the type name.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfEmployeeToken : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfEmployeeToken Id={Id}";
    }
}
