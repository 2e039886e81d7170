using System.Collections.Generic;
using ToolControlDatabase.DisplayClasses;

namespace ToolControlGUI.Tools.InProcess
{
    /// <summary>
    /// A tracking bag and the tools in it.
    /// </summary>
    public class ToolDisplayBag
    {
        public List<IToolDisplay> Tools { get; } = new List<IToolDisplay>();
        public int NumberOfToolsInBag => Tools.Count;
    }
}
