namespace ToolControlDatabase.DisplayClasses
{
    /// <summary>
    /// An item shown as a tool in a device session.
    /// </summary>
    public interface IToolDisplay
    {
        bool IsPersonalTool { get; }
    }
}
