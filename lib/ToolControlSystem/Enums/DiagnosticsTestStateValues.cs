/*
 * Test states numbered from 0, from NotRun up to Failed at 4.
 */
namespace ToolControlSystem.Enums
{
    public enum DiagnosticsTestStateValues
    {
        NotRun,
        Passed,
        Info,
        Warning,
        Failed
    }
}
