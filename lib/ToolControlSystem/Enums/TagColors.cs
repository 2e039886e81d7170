/*
 * Colours numbered from 0; None comes first, so default(TagColors) is None.
 */
namespace ToolControlSystem.Enums
{
    public enum TagColors
    {
        None,
        Red,
        Green,
        Blue,
        Yellow,
        Orange,
        Purple,
        White,
        Black
    }
}
