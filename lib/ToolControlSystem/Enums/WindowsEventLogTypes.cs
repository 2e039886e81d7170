/*
 * FileTypesLocator names LogsWinEvent files after these, so TypeIndex 2 gives
 * EventLogs/System.evtx.
 */
namespace ToolControlSystem.Enums
{
    public enum WindowsEventLogTypes
    {
        Application,
        Security,
        System
    }
}
