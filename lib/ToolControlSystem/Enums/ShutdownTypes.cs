/*
 * Kinds numbered from 0: Shutdown, Restart, then SoftwareUpdate.
 */
namespace ToolControlSystem.Enums
{
    public enum ShutdownTypes
    {
        Shutdown,
        Restart,
        SoftwareUpdate
    }
}
