/*
 * Holds one selectable tag colour for a button and keeps its brush and numeric enum value in step
 * with it.
 */
using System.Windows.Media;
using Common;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Tools
{
    public class ZoomIdColorSelectButton : NotifyPropertyChangedBase
    {
        public Brush ColorBrush { get; private set; }

        public TagColors ZoomIdColor { get; private set; }
        public int ZoomIdNumber { get; private set; }

        /// <summary>
        /// <para>Used to indicate that this button we are constructing is specifically the "Edge Code" button.</para>
        /// </summary>
        public bool IsEdgeCode { get; }

        public ZoomIdColorSelectButton(TagColors zoomColor, bool isEdgeCode = false)
        {
            ZoomIdColor = zoomColor;
            ColorBrush = TagValueToColorConverter.GetColorBrush(zoomColor);
            ZoomIdNumber = (int)ZoomIdColor;
            IsEdgeCode = isEdgeCode;
        }

        public void Change(TagColors zoomColor)
        {
            ZoomIdColor = zoomColor;
            ColorBrush = TagValueToColorConverter.GetColorBrush(zoomColor);
            ZoomIdNumber = (int)ZoomIdColor;
            // An empty property name tells WPF bindings that every property changed, which is
            // needed because the private setters raise no notification themselves.
            OnPropertyChanged(string.Empty);
        }
    }
}
