namespace ToolControlGUI.Tools.Verifications
{
    /// <summary>
    /// At current: Only used by services. See usage in their DetermineHighestProcedure.
    /// </summary>
    public enum VerificationType
    {
        /// <summary>
        /// Kinds of verification, named by the tool action involved; the PreviouslyDeclined values
        /// cover an issue or return that was declined earlier.
        /// </summary>
        Preverify_Return,
        BeingIssued,
        BeingReturned,
        PreviouslyDeclined_Issue,
        PreviouslyDeclined_Return,
    }
}
