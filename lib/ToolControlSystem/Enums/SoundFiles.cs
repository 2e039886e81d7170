/*
 * Sound file names numbered from 0 in declared order. Each name appears twice, the second time
 * with a trailing underscore, so the members pair up as 0 with 1, 2 with 3, and so on through 14
 * with 15.
 */
namespace ToolControlSystem.Enums
{
    public enum SoundFiles
    {
        TC_IssuedCount_tool,
        TC_IssuedCount_tool_,
        TC_ReturnedCount_tool,
        TC_ReturnedCount_tool_,
        TC_ConfirmedCount_tool,
        TC_ConfirmedCount_tool_,
        TC_RedSlotCount_tool,
        TC_RedSlotCount_tool_,
        TC_CancelledBags_tool,
        TC_CancelledBags_tool_,
        TC_PutAwayCount_tool,
        TC_PutAwayCount_tool_,
        TC_ReceivedCount_tool,
        TC_ReceivedCount_tool_,
        TC_ReturningDeletedTools,
        TC_ReturningDeletedTools_
    }
}
