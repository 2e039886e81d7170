/*
 * Serializable record carrying just an Id, which LogInfo writes after the type name.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfMasterMaintenance : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfMasterMaintenance Id={Id}";
    }
}
