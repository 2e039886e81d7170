using System.Collections.Generic;
using ToolControlSystem.Interfaces;

namespace ToolControlGUI.AdminClient
{
    /// <summary>
    /// Supplies the objects a ScreenManagerOverlayVM offers.
    /// </summary>
    public interface IScreenObjectManager
    {
        List<IScreenObject> GetScreenObjects();
    }
}
