/*
 * Describes a user function by caption, subtext, background brush and the command it runs.
 */
using System.Windows.Input;
using System.Windows.Media;

namespace ToolControlGUI.Shared
{
    public interface IGenericUserFunction
    {
        string Caption { get; }
        string SubText { get; }
        Brush BackgroundBrush { get; }
        ICommand SpecialCommand { get; }
    }
}
