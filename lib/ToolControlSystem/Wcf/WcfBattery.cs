/*
 * A serializable record holding an Id; LogInfo gives "WcfBattery Id=" plus it.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfBattery : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfBattery Id={Id}";
    }
}
