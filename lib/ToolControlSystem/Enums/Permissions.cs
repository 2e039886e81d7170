namespace ToolControlSystem.Enums
{
    /// <summary>Permission indexes into an employee's combined permission array.</summary>
    public enum Permissions
    {
        None = 0,
        DiagnosticsServiceLogs = 514
    }
}
