/*
 * Serializable record carrying only an Id; LogInfo reports the type name with it.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfToolProcessHistory : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfToolProcessHistory Id={Id}";
    }
}
