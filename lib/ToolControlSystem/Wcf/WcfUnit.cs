/*
 * Serializable record with only an Id; LogInfo logs type name and Id.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfUnit : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfUnit Id={Id}";
    }
}
