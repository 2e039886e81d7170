/*
 * Serializable entry tying a status type to a tool, with IsActive telling whether it currently
 * applies; LogInfo logs only Id and ToolId.
 */
using System;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A status of a tool.
    /// </summary>
    [Serializable]
    public class WcfToolStatus : ILoggable
    {
        public int Id { get; set; }
        public int ToolId { get; set; }
        public int StatusTypeId { get; set; }
        public bool IsActive { get; set; }

        public string LogInfo() => $"WcfToolStatus Id={Id} ToolId={ToolId}";
    }
}
