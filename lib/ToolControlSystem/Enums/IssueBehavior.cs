namespace ToolControlSystem.Enums
{
    /// <summary>
    /// How a master tool's instances are handed out.
    /// </summary>
    public enum IssueBehavior
    {
        /// <summary>
        /// Single tool instance that is issued and comes back.
        /// </summary>
        Returnable,
        /// <summary>
        /// Returnable tool instance that also needs calibration.
        /// </summary>
        Calibrated,
        /// <summary>
        /// Kit of child tools that comes back as a whole.
        /// </summary>
        Kit,
        /// <summary>
        /// Used up when issued; it does not come back.
        /// </summary>
        Consumable
    }

    public static class IssueBehaviorExtensions
    {
        /// <summary>
        /// True for behaviours whose tools come back after issue.
        /// </summary>
        public static bool IsDurable(this IssueBehavior behavior)
        {
            return behavior != IssueBehavior.Consumable;
        }

        /// <summary>
        /// True where a tool instance may be moved to a master tool of this behaviour.
        /// </summary>
        public static bool ValidToSwapForToolInstance(this IssueBehavior behavior)
        {
            return behavior == IssueBehavior.Returnable || behavior == IssueBehavior.Calibrated;
        }
    }
}
