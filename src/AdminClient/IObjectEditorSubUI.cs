namespace ToolControlGUI.AdminClient
{
    /// <summary>
    /// A part of an object editor screen.
    /// </summary>
    public interface IObjectEditorSubUI
    {
    }
}
