using ToolControlGUI.Tools.InProcess;

namespace ToolControlGUI.PersonalTools
{
    /// <summary>
    /// An employee's own (personal) tool handled in a device session.
    /// </summary>
    public class DropOffPersonalTool : IDropOffToolDisplay
    {
        public bool IsPersonalTool => true;
    }
}
