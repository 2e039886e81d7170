/*
 * Two client kinds: AdminClient is 0 and DeviceClient is 1.
 */
namespace ToolControlSystem.Enums
{
    public enum GuiTypes
    {
        AdminClient,
        DeviceClient
    }
}
