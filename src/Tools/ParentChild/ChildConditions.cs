namespace ToolControlGUI.Tools.ParentChild
{
    /// <summary>
    /// State of a child item measured against its parent; only OK needs no attention.
    /// </summary>
    public enum ChildConditions
    {
        /// <summary>
        /// Child is where it needs to be and is not issued. Doesn't need attention.
        /// </summary>
        OK,

        /// <summary>
        /// Child is not present.
        /// </summary>
        Orphan,

        /// <summary>
        /// Current child instance count is less than the parent minimum.
        /// </summary>
        BelowMinQuantity,

        /// <summary>
        /// For consumables. There isn't an adequate instance present to issue (not issued and at home location).
        /// </summary>
        NeedsInstance,
    }
}
