using System;
using System.Collections.Generic;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// An edit of one tool sent to the service: the tool record as edited and its changed statuses (Id 0 = new).
    /// </summary>
    [Serializable]
    public class WcfToolUpdate
    {
        public WcfTool Tool { get; set; }
        public List<WcfToolStatus> ToolStatusChanges { get; set; }
    }
}
