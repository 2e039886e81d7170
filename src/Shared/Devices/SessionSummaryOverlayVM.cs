/*
 * Shows a session summary overlay made of count blocks and can offer a one-time receipt print. On
 * Activate it publishes a sound request for each block with a positive TotalCount, in list order,
 * and only then runs the base activation. The receipt command is enabled only when a print
 * callback was supplied and no receipt has been printed yet. Running it invokes that callback and
 * then finishes the overlay.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Common;
using ToolControlGUI.Shared.Views;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared.Devices
{
    public class SessionSummaryOverlayVM : AbstractStandardDeviceOverlayVM
    {
        public override bool AllowClickThrough { get; } = true;
        public List<SummaryBlockInfo> SummaryBlocks { get; } = new List<SummaryBlockInfo>();
        public int StatusChangeCount { get; }
        public int MaintenanceChangeCount { get; }

        /// <summary>
        /// When null, PrintReceiptCommand can never execute.
        /// </summary>
        private readonly System.Action mPrintReceiptCallback;
        /// <summary>
        /// Once true it stays true, so the receipt command runs at most once per overlay.
        /// </summary>
        private bool mReceiptPrinted;

        public ICommand PrintReceiptCommand { get; }

        /// <summary>
        /// The base gets an empty title, and timeoutSeconds is passed through. The supplied
        /// callback is wrapped so that the base's argument is discarded and a null callback does
        /// nothing. blocks is copied into SummaryBlocks with AddRange, so a null list throws.
        /// </summary>
        public SessionSummaryOverlayVM(List<SummaryBlockInfo> blocks, IDisplayManagerInfo info, int statusChangeCount = 0, int maintenanceChangeCount = 0,
            int timeoutSeconds = 5, System.Action callback = null, System.Action printReceiptCallback = null) :
            base(string.Empty, info, HelpMenuKey.None, false, timeoutSeconds, false, x => callback?.Invoke())
        {
            mPrintReceiptCallback = printReceiptCallback;
            SummaryBlocks.AddRange(blocks);
            StatusChangeCount = statusChangeCount;
            MaintenanceChangeCount = maintenanceChangeCount;
            PrintReceiptCommand = new AdvancedCommand(Info.ErrorHandlerFactory, ConditionLocations.Overlay_PrintReceipt)
            {
                CanExecuteDelegate = x => PrintReceiptCommandCanExecute(),
                ExecuteDelegate = x => PrintReceiptCommandExecute()
            };
        }

        private bool PrintReceiptCommandCanExecute() => mPrintReceiptCallback != null && !mReceiptPrinted;

        private void PrintReceiptCommandExecute()
        {
            // The flag is set before the callback runs, so CanExecute already reports false even
            // if the callback throws.
            mReceiptPrinted = true;
            mPrintReceiptCallback?.Invoke();
            OnFinished();
        }

        public override void Activate()
        {
            // Blocks with a TotalCount of zero or less stay silent, and all sounds are requested
            // before the base activation.
            SummaryBlocks.ForEach(sb =>
            {
                if (sb.TotalCount > 0)
                {
                    PlaySummaryDetail(sb.SoundCustomFormat, sb.TotalCount, sb.SoundOne, sb.SoundMore);
                }
            });
            base.Activate();
        }

        protected override void CancelCommandExecute()
        {
            // Cancelling finishes the overlay with FinishType set to None instead of running the
            // base cancel behaviour.
            FinishType = OverlayFinishTypes.None;
            OnFinished();
        }

        private void PlaySummaryDetail(string soundFormat, int num, SoundFiles soundOne, SoundFiles soundMore)
        {
            // Picks soundOne for a count of 1 and soundMore for any larger count: the offset from
            // soundOne is capped at soundMore, which directly follows soundOne in SoundFiles.
            var soundFile = (SoundFiles)System.Math.Min((int)soundOne + num - 1, (int)soundMore);
            // The spoken text is the block's format filled with the count. With the default
            // format, Title "Tools" and num 4 give "Tools 4", and the sound is played once.
            Info.EventManager.GetEvent<SoundRequestEvent>().Publish(new SoundInfo(soundFile, string.Format(soundFormat, num), SoundInfo.PlayOptions.Once));
        }

        /// <summary>
        /// Data for one summary row: a title, a total with optional durable, consumable and
        /// personal breakdowns, and the two sounds used to announce it.
        /// </summary>
        public class SummaryBlockInfo
        {
            public SummaryBlockInfo(string title, SoundFiles soundOne, SoundFiles soundMore, int totalCount, int? durableCount = null, int? consumableCount = null, int? personalCount = null, string customText = null)
            {
                Title = title;
                SoundOne = soundOne;
                SoundMore = soundMore;
                TotalCount = totalCount;
                DurableCount = durableCount;
                ConsumableCount = consumableCount;
                PersonalCount = personalCount;
                SoundCustomFormat = customText;
            }

            public string Title { get; }
            public int TotalCount { get; }
            public int? DurableCount { get; }
            public int? ConsumableCount { get; }
            public int? PersonalCount { get; }
            public SoundFiles SoundOne { get; }
            public SoundFiles SoundMore { get; }
            private string mSoundCustomFormat;
            public string SoundCustomFormat
            {
                // A null format falls back to the Title followed by a literal {0} placeholder,
                // because the doubled braces escape in the interpolated string. Setting the format
                // back to null restores this fallback.
                get { return mSoundCustomFormat ?? $"{Title} {{0}}"; }
                set { mSoundCustomFormat = value; }
            }
        }
    }
}
