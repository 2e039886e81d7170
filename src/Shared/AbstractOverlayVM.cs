using Common;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// Base of every overlay: Launch puts it on the display manager's overlay stack, OnFinished takes it off.
    /// </summary>
    public abstract class AbstractOverlayVM : NotifyPropertyChangedBase
    {
        /// <param name="location">Condition location of the overlay's caller (unused here).</param>
        /// <param name="context">Caller context (unused here).</param>
        protected AbstractOverlayVM(IDisplayManagerInfo info, ConditionLocations location = ConditionLocations.None, object context = null)
        {
            Info = info;
        }

        public IDisplayManagerInfo Info { get; }

        private bool mFinished;

        /// <summary>
        /// Shows the overlay, unless it finished before it was launched.
        /// </summary>
        public void Launch()
        {
            if (mFinished)
            {
                return;
            }

            Info.ShowOverlay(this);
            Activate();
        }

        /// <summary>
        /// Called once the overlay is shown.
        /// </summary>
        public virtual void Activate()
        {
        }

        protected virtual void OnFinished()
        {
            mFinished = true;
            Info.CloseOverlay(this);
        }
    }
}
