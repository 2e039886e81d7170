using Common;
using ToolControlDatabase.DisplayClasses;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.Tools
{
    /// <summary>
    /// Edits one tool: its information (unless only statuses may be edited) and its statuses. Edits stay in
    /// the ToolDisplay; ExecuteChangeUpdater sends them to the service when this editor commits through it.
    /// </summary>
    public class ToolChangeVM : NotifyPropertyChangedBase
    {
        private const int StatusTabIndex = 1;

        private readonly IDisplayManagerInfo mInfo;
        private readonly bool mSupportsInfoEdit;
        private readonly bool mCommitsThroughService;
        private readonly bool mStatusEditOnly;
        private ToolDisplay mSelectedToolDisplay;
        private int mSelectedTabIndex;

        public ToolChangeVM(IDisplayManagerInfo info, WcfEmployee employee, bool statusEditOnly, bool commitsThroughService, bool initiallySelectStatusTab)
            : this(info, employee, true, commitsThroughService, statusEditOnly, initiallySelectStatusTab)
        {
        }

        /// <param name="employee">The session's employee; the update names the employee the caller gives it.</param>
        public ToolChangeVM(IDisplayManagerInfo info, WcfEmployee employee, bool supportsInfoEdit, bool commitsThroughService, bool statusEditOnly, bool initiallySelectStatusTab)
        {
            mInfo = info;
            mSupportsInfoEdit = supportsInfoEdit;
            mCommitsThroughService = commitsThroughService;
            mStatusEditOnly = statusEditOnly;
            mSelectedTabIndex = initiallySelectStatusTab ? StatusTabIndex : 0;
        }

        /// <summary>
        /// Null when no tool is selected.
        /// </summary>
        public ToolDisplay SelectedToolDisplay
        {
            get => mSelectedToolDisplay;
            set
            {
                mSelectedToolDisplay = value;
                OnPropertyChanged(nameof(SelectedToolDisplay));
                OnPropertyChanged(nameof(CanEditInfo));
            }
        }

        public bool CanEditInfo => mSupportsInfoEdit && !mStatusEditOnly && SelectedToolDisplay != null;

        /// <summary>
        /// 0 the information tab, 1 the status tab.
        /// </summary>
        public int SelectedTabIndex
        {
            get => mSelectedTabIndex;
            set
            {
                mSelectedTabIndex = value;
                OnPropertyChanged(nameof(SelectedTabIndex));
            }
        }

        public void ExecuteChangeUpdater(WcfToolUpdate update)
        {
            if (mCommitsThroughService)
            {
                Log.Write($"Sending tool update: tool {update.Tool.Id}, {update.ToolStatusChanges.Count} status changes");
                mInfo.ServiceInterface.ToolUpdate(update);
            }
        }
    }
}
