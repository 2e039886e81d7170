/*
 * Serializable record holding only an Id; LogInfo prints the type name and Id.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfMaintenanceType : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfMaintenanceType Id={Id}";
    }
}
