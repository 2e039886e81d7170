/*
 * Condition codes that ConditionInfo carries; None is 0.
 */
namespace ToolControlSystem.Enums
{
    public enum ConditionCodes
    {
        None,
        StartupFailureGeneric,
        ServiceConnectionRequired,
        DbReadNoRecord,
        FolderDoesNotExist
    }
}
