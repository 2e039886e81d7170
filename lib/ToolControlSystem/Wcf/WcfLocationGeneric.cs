/*
 * Serializable record with a single Id, logged by LogInfo as type name plus Id.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfLocationGeneric : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfLocationGeneric Id={Id}";
    }
}
