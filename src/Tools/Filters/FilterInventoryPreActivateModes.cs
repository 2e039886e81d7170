namespace ToolControlGUI.Tools.Filters
{
    /// <summary>
    /// Specifies what to filter the inventory by when the inventory screen activates. A more specific filter set by
    /// the user will override this, these are just defaults when the inventory first activates, or just having simple
    /// values to use when filtering in code because FilterManager.Filter takes Func{object, bool} filters.
    /// </summary>
    public enum FilterInventoryPreActivateModes
    {
        /// <summary>
        /// No filter, show everything.
        /// </summary>
        NoFilter,

        /// <summary>
        /// Filter by only items which show up in an alert list.
        /// </summary>
        Alerts,

        /// <summary>
        /// Filter by items that are issued.
        /// </summary>
        IssuedTools,

        /// <summary>
        /// Filter by items that are issued with quantity.
        /// </summary>
        IssuedConsumables,

        /// <summary>
        /// Filter by items that are out of the box.
        /// </summary>
        ManagedOutOfBox,

        /// <summary>
        /// Filter by items that are in a state which need some sort of user interaction.
        /// </summary>
        NeedsVerifyOrConfirm,

        /// <summary>
        /// Filter by all tool statuses.
        /// </summary>
        ShowAllToolStatuses,

        /// <summary>
        /// Filter by all device statuses.
        /// </summary>
        ShowDeviceStatus,
    }
}
