namespace ToolControlGUI.Tools
{
    /// <summary>
    /// Device whose tools are shown in a grid.
    /// </summary>
    public interface IToolGridDevice
    {
        /// <summary>
        /// Header for the first column.
        /// </summary>
        string PrimaryHeader { get; }
    }
}
