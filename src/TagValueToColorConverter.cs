/*
 * Turns a tag colour into one of the shared WPF brushes, one case for each named colour.
 */
using System.Windows.Media;
using ToolControlSystem.Enums;

namespace ToolControlGUI
{
    /// <summary>
    /// Maps a tag colour to the brush that shows it.
    /// </summary>
    public static class TagValueToColorConverter
    {
        public static Brush GetColorBrush(TagColors color)
        {
            switch (color)
            {
                case TagColors.Red: return Brushes.Red;
                case TagColors.Green: return Brushes.Green;
                case TagColors.Blue: return Brushes.Blue;
                case TagColors.Yellow: return Brushes.Yellow;
                case TagColors.Orange: return Brushes.Orange;
                case TagColors.Purple: return Brushes.Purple;
                case TagColors.White: return Brushes.White;
                case TagColors.Black: return Brushes.Black;
                // Any value without a case, including an undefined enum value, yields a
                // transparent brush instead of throwing.
                default: return Brushes.Transparent;
            }
        }
    }
}
