/*
 * Declares a disposable editor sub-UI whose CreateNew takes a location type, home id and
 * permission flags.
 */
using ToolControlSystem.Enums;

namespace ToolControlGUI.Locations
{
    public interface ILocationChildEditor: ToolControlGUI.AdminClient.IObjectEditorSubUI, System.IDisposable
    {
        void CreateNew(LocationTypes type, int homeLocationId, bool[] permissions);
    }
}
