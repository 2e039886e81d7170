using System.Collections.Generic;
using System.Linq;
using ToolControlDatabase.DisplayClasses;
using ToolControlSystem.LocalizedText;

namespace ToolControlGUI.Tools.Filters
{
    /// <summary>
    /// Tools with an active alert status.
    /// </summary>
    public class ToolDisplayAlertsFilter : AbstractFilterCandidate
    {
        public ToolDisplayAlertsFilter(IFilterManager filterManager, IDisplayManagerInfo info, bool isActive)
            : base(filterManager, FilterKeys.Alert, GUIStrings.Alerts)
        {
            IsActive = isActive;
        }

        protected override bool Filter(object item) => ((ToolDisplay)item).IsStatusAlerted;
    }

    /// <summary>
    /// Issued tools.
    /// </summary>
    public class ToolDisplayIssuedFilter : AbstractFilterCandidate
    {
        public ToolDisplayIssuedFilter(IFilterManager filterManager, IDisplayManagerInfo info, bool isActive)
            : base(filterManager, FilterKeys.Issued, GUIStrings.ToolsIssued)
        {
            IsActive = isActive;
        }

        protected override bool Filter(object item) => ((ToolDisplay)item).IsIssued;
    }

    /// <summary>
    /// Tools issued to one employee; active from the start when an employee is given.
    /// </summary>
    public class ToolDisplayIssuedEmployeeFilter : AbstractFilterCandidate
    {
        private readonly int? mEmployeeId;

        public ToolDisplayIssuedEmployeeFilter(IFilterManager filterManager, IDisplayManagerInfo info, int? employeeId)
            : base(filterManager, FilterKeys.IssuedEmployee, GUIStrings.ResponsibleEmployee)
        {
            mEmployeeId = employeeId;
            IsActive = employeeId != null;
        }

        /// <summary>
        /// Without an employee, no tool passes.
        /// </summary>
        protected override bool Filter(object item) => mEmployeeId != null && ((ToolDisplay)item).IsIssuedForEmployee(mEmployeeId.Value);
    }

    /// <summary>
    /// Tools managed by a device but kept outside it.
    /// </summary>
    public class ToolDisplayManagedOutOfBoxFilter : AbstractFilterCandidate
    {
        public ToolDisplayManagedOutOfBoxFilter(IFilterManager filterManager, IDisplayManagerInfo info, bool isActive)
            : base(filterManager, FilterKeys.ManagedOutOfBox, GUIStrings.ManagedOutOfBox)
        {
            IsActive = isActive;
        }

        protected override bool Filter(object item) => ((ToolDisplay)item).IsManagedOutOfBox;
    }

    /// <summary>
    /// Tools with an active status (of the given status types when there are any), or, in the needs-verify
    /// mode, tools with a status that needs verifying or confirming.
    /// </summary>
    public class ToolDisplayStatusFilter : AbstractFilterCandidate
    {
        private readonly List<int> mStatusTypeIds;
        private readonly bool mNeedsVerifyOrConfirm;

        public ToolDisplayStatusFilter(IFilterManager filterManager, IDisplayManagerInfo info, List<int> statusTypeIds, bool needsVerifyOrConfirm, bool showAllToolStatuses)
            : base(filterManager, FilterKeys.StatusTypes, GUIStrings.Status)
        {
            mStatusTypeIds = statusTypeIds;
            mNeedsVerifyOrConfirm = needsVerifyOrConfirm;
            IsActive = needsVerifyOrConfirm || showAllToolStatuses;
        }

        protected override bool Filter(object item)
        {
            var tool = (ToolDisplay)item;
            if (mNeedsVerifyOrConfirm)
            {
                return tool.NeedsVerifyOrConfirm;
            }
            return tool.ToolStatusesCollection.Any(s => s.IsActive && (mStatusTypeIds == null || mStatusTypeIds.Contains(s.StatusType.Id)));
        }
    }
}
