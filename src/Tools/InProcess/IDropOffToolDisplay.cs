using ToolControlDatabase.DisplayClasses;

namespace ToolControlGUI.Tools.InProcess
{
    /// <summary>
    /// An item dropped off or delivered in a device session: a tool or a personal tool.
    /// </summary>
    public interface IDropOffToolDisplay : IToolDisplay
    {
    }
}
