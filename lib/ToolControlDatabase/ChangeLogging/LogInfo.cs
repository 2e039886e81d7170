/*
 * An empty class with no members, so instances carry no data.
 */
namespace ToolControlDatabase.ChangeLogging
{
    public class LogInfo
    {
    }
}
