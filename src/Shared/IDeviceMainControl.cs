/*
 * Exposes the display language of a device's main control.
 */
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    public interface IDeviceMainControl
    {
        Languages DisplayLanguage { get; }
    }
}
