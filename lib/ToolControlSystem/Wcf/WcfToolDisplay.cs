using System;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A tool with its master tool, as the service streams it.
    /// </summary>
    [Serializable]
    public class WcfToolDisplay
    {
        public WcfTool Tool { get; set; }
        public WcfMasterTool MasterTool { get; set; }
    }
}
