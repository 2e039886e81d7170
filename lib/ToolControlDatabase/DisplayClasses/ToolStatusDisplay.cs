using Common;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.DisplayClasses
{
    /// <summary>
    /// One status type as it stands for a tool; IsActive is what the user edits.
    /// </summary>
    public class ToolStatusDisplay : NotifyPropertyChangedBase
    {
        private readonly WcfToolStatus mStatus;
        private bool mIsActive;

        /// <param name="status">The tool's record of this status type, or null when it has none yet.</param>
        public ToolStatusDisplay(WcfStatusType statusType, WcfToolStatus status, int toolId)
        {
            StatusType = statusType;
            mStatus = status ?? new WcfToolStatus { ToolId = toolId, StatusTypeId = statusType.Id };
            mIsActive = mStatus.IsActive;
        }

        public WcfStatusType StatusType { get; }

        public bool IsActive
        {
            get => mIsActive;
            set
            {
                if (mIsActive != value)
                {
                    mIsActive = value;
                    OnPropertyChanged(nameof(IsActive));
                }
            }
        }

        public bool IsChanged => mIsActive != mStatus.IsActive;

        /// <summary>
        /// The status record with the edited IsActive.
        /// </summary>
        public WcfToolStatus ToWcf() => new WcfToolStatus { Id = mStatus.Id, ToolId = mStatus.ToolId, StatusTypeId = mStatus.StatusTypeId, IsActive = mIsActive };
    }
}
