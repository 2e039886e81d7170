/*
 * Exposes an overlay's content view model and whether it maximizes horizontally.
 */
namespace ToolControlGUI.Shared
{
    public interface IStandardOverlay
    {
        object ContentVM { get; }
        bool IsHorizontallyMaximized { get; }
    }
}
