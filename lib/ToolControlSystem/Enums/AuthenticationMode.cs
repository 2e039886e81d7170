/*
 * Two modes numbered by declared order: Forms is 0 and Windows is 1.
 */
namespace ToolControlSystem.Enums
{
    public enum AuthenticationMode
    {
        Forms,
        Windows
    }
}
