using System.Collections.Generic;
using System.Linq;
using Common;
using ToolControlSystem.Wcf;

namespace ToolControlDatabase.DisplayClasses
{
    /// <summary>
    /// The issue and status state of a tool that lists count, filter and sort by.
    /// </summary>
    public abstract class AbstractToolDisplay : NotifyPropertyChangedBase
    {
        private readonly List<WcfIssuedTool> mIssuedTools;

        protected AbstractToolDisplay(List<WcfIssuedTool> issuedTools, List<ToolStatusDisplay> statuses)
        {
            mIssuedTools = issuedTools;
            ToolStatusesCollection = statuses;
        }

        /// <summary>
        /// One entry per status type.
        /// </summary>
        public IReadOnlyList<ToolStatusDisplay> ToolStatusesCollection { get; }

        public bool IsIssued => mIssuedTools.Any(i => i.Quantity > 0);

        public bool IsIssuedForEmployee(int employeeId) => mIssuedTools.Any(i => i.EmployeeId == employeeId && i.Quantity > 0);

        /// <summary>
        /// An active status of an alert type.
        /// </summary>
        public bool IsStatusAlerted => ToolStatusesCollection.Any(s => s.IsActive && s.StatusType.IsAlert);

        /// <summary>
        /// An active status of a type that needs verifying or confirming.
        /// </summary>
        public bool NeedsVerifyOrConfirm => ToolStatusesCollection.Any(s => s.IsActive && s.StatusType.NeedsVerification);

        /// <summary>
        /// Sort key: alerted tools first, then issued ones, then the rest.
        /// </summary>
        public int ConditionSort => IsStatusAlerted ? 0 : IsIssued ? 1 : 2;
    }
}
