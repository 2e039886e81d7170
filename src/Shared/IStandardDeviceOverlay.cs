/*
 * Declares the standard device overlay: user instruction text plus finish, cancel, help, QR,
 * diagnostics, settings and advance commands.
 */
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;
using System.Windows.Input;

namespace ToolControlGUI.Shared
{
    public interface IStandardDeviceOverlay
    {
        string UserInstructions { get; }
        ICommand FinishCommand { get; }
        ICommand CancelCommand { get; }
        ICommand HelpCommand { get; }
        ICommand QrCommand { get; }
        ICommand DiagnosticsCommand { get; }
        ICommand SettingsCommand { get; }
        ICommand AdvanceCommand { get; }
    }
}
