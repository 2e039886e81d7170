/*
 * Serializable location record whose LocationType enum tells which kind of location the Id names;
 * LogInfo writes both into one log line.
 */
using System;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A location (site, device, container...).
    /// </summary>
    [Serializable]
    public class WcfLocation : ILoggable
    {
        public int Id { get; set; }
        public LocationTypes LocationType { get; set; }

        public string LogInfo() => $"WcfLocation Id={Id} LocationType={LocationType}";
    }
}
