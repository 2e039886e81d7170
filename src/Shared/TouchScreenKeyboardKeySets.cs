namespace ToolControlGUI.Shared
{
    /// <summary>
    /// On-screen keyboard layouts that an entry box can request.
    /// </summary>
    public enum TouchScreenKeyboardKeySets
    {
        /// <summary>
        /// This is the primary set for scanning serial numbers into an entry box.
        /// </summary>
        SerialNumberEntry,

        /// <summary>
        /// Is to be used whenever a user needs to type in a non-text box.
        /// </summary>
        FullKeyboard,

        /// <summary>
        /// Should only be used when special common on screen keyboards are desired (such as for a calculator of a number entry).
        /// </summary>
        TenKey,
    }
}
