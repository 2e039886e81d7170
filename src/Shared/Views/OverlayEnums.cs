namespace ToolControlGUI.Shared.Views
{
    public enum HelpMenuKey
    {
        None
    }

    /// <summary>
    /// How a standard device overlay was closed.
    /// </summary>
    public enum OverlayFinishTypes
    {
        None,
        Finish,
        Timeout
    }
}
