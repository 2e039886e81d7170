/*
 * Values carried by CultureChangedEvent; only English, value 0.
 */
namespace ToolControlSystem.Enums
{
    public enum Languages
    {
        English
    }
}
