namespace ToolControlGUI.Tools.Filters
{
    public static class FilterInventoryPreActivateModesExtensions
    {
        /// <summary>
        /// True for the modes whose counts the current-user view shows per employee, so the search they open
        /// can be narrowed to the employee.
        /// </summary>
        public static bool IsCurrentUserFilterable(this FilterInventoryPreActivateModes mode)
        {
            return mode != FilterInventoryPreActivateModes.NoFilter && mode != FilterInventoryPreActivateModes.ShowDeviceStatus;
        }
    }
}
