/*
 * Describes a menu entry: label, required permission, always-enabled flag, Start action, condition
 * location and whether Start runs on the UI thread.
 */
using System;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    public interface IMenuButtonProvider
    {
        string DisplayName { get; }
        Permissions RequiredPermission { get; }
        bool AlwaysEnabled { get; }
        Action Start { get; }
        ConditionLocations Location { get; }
        bool RunOnUiThread { get; }
    }
}
