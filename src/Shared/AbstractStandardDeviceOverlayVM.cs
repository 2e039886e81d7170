using System;
using System.Threading;
using System.Windows.Input;
using ToolControlGUI.Shared.Views;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    /// <summary>
    /// Device-screen overlay with Finish and Cancel commands and an optional timeout that finishes it.
    /// </summary>
    public abstract class AbstractStandardDeviceOverlayVM : AbstractOverlayVM, IStandardDeviceOverlay
    {
        private readonly int mTimeoutSeconds;
        private readonly Action<OverlayFinishTypes> mCallback;
        private Timer mTimeoutTimer;

        /// <param name="showQr">QR entry is not offered on these overlays (QrCommand stays null).</param>
        /// <param name="showSettings">Settings are not offered on these overlays (SettingsCommand stays null).</param>
        /// <param name="timeoutSeconds">Seconds after Activate until the overlay finishes by itself; 0 for none.</param>
        /// <param name="callback">Called with FinishType when the overlay finishes.</param>
        protected AbstractStandardDeviceOverlayVM(string userInstructions, IDisplayManagerInfo info, HelpMenuKey helpKey = HelpMenuKey.None,
            bool showQr = false, int timeoutSeconds = 0, bool showSettings = false, Action<OverlayFinishTypes> callback = null)
            : base(info)
        {
            UserInstructions = userInstructions;
            mTimeoutSeconds = timeoutSeconds;
            mCallback = callback;
            FinishCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.None)
            {
                ExecuteDelegate = x => FinishCommandExecute()
            };
            CancelCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.None)
            {
                ExecuteDelegate = x => CancelCommandExecute()
            };
        }

        public string UserInstructions { get; }
        public OverlayFinishTypes FinishType { get; set; }
        public virtual bool AllowClickThrough => false;

        public ICommand FinishCommand { get; }
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Help, QR, diagnostics, settings and advance are not offered on these overlays (null).
        /// </summary>
        public ICommand HelpCommand { get; }
        public ICommand QrCommand { get; }
        public ICommand DiagnosticsCommand { get; }
        public ICommand SettingsCommand { get; }
        public ICommand AdvanceCommand { get; }

        public override void Activate()
        {
            base.Activate();
            if (mTimeoutSeconds > 0)
            {
                mTimeoutTimer = new Timer(_ => OnTimeout(), null, mTimeoutSeconds * 1000, Timeout.Infinite);
            }
        }

        private void OnTimeout()
        {
            FinishType = OverlayFinishTypes.Timeout;
            OnFinished();
        }

        protected virtual void FinishCommandExecute()
        {
            FinishType = OverlayFinishTypes.Finish;
            OnFinished();
        }

        protected virtual void CancelCommandExecute()
        {
            FinishType = OverlayFinishTypes.None;
            OnFinished();
        }

        protected override void OnFinished()
        {
            mTimeoutTimer?.Dispose();
            base.OnFinished();
            mCallback?.Invoke(FinishType);
        }
    }
}
