/*
 * Declares an animated progress bar's display time in milliseconds and its elapsed callback.
 */
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    public interface IProgressBarAnimated
    {
        double MilliSecsToShow
        {
            get;
        }

        void OnElapsed();
    }
}
