namespace ToolControlSystem.Enums
{
    /// <summary>
    /// Permission indexes into an employee's combined permission array.
    /// </summary>
    public enum Permissions
    {
        DiagnosticsServiceLogs = 514
    }
}
