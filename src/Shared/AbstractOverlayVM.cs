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

        public void Launch()
        {
            Info.ShowOverlay(this);
            Activate();
        }

        /// <summary>Called once the overlay is shown.</summary>
        public virtual void Activate()
        {
        }

        protected virtual void OnFinished()
        {
            Info.CloseOverlay(this);
        }
    }
}
