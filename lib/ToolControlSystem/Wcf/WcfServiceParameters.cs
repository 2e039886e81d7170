/*
 * Serializable set of system-wide settings: authentication mode, titles of two user-defined tool
 * fields and two tool display formats; unlike its neighbours it has no LogInfo.
 */
using System;
using ToolControlSystem.Enums;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// The service's system-wide parameters.
    /// </summary>
    [Serializable]
    public class WcfServiceParameters
    {
        public AuthenticationMode AuthenticationMode { get; set; }
        public string UserDefinedFieldTitleTool01 { get; set; }
        public string UserDefinedFieldTitleTool02 { get; set; }
        public string ToolDisplayFormattingPrimary { get; set; }
        public string ToolDisplayFormattingDetails { get; set; }
    }
}
