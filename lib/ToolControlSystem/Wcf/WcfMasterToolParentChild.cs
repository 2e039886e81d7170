/*
 * Serializable record with a single Id property; LogInfo logs the type name and that Id.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    [Serializable]
    public class WcfMasterToolParentChild : ILoggable
    {
        public int Id { get; set; }

        public string LogInfo() => $"WcfMasterToolParentChild Id={Id}";
    }
}
