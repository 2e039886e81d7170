/*
 * Defines a dialog option enum and a selector overlay extending the standard device overlay with
 * prompt text, choices, and select, up and home commands.
 */
using ToolControlSystem;
using ToolControlSystem.Interfaces;
using System.Windows.Input;

namespace ToolControlGUI.Shared.SelectorButtons
{
    public enum DialogOverlayOptions
    {
        SaveChangesPrompt,
    }

    public interface IGenericButtonSelector : IStandardDeviceOverlay
    {
        string PromptText { get; }
        string OverrideChoicesText { get; }
        ObservableCollectionRange<IScreenObject> Choices { get; }
        ICommand SelectCommand { get; }
        ICommand UpCommand { get; }
        ICommand HomeCommand { get; }
        string ErrorDisplayMessage { get; }
        /// <summary>
        /// Row and column counts give the button grid dimensions for the choices.
        /// </summary>
        int NumButtonRows { get; }
        int NumButtonCols { get; }
    }
}
