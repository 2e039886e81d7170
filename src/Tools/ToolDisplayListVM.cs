using System.Collections.Generic;
using System.Linq;
using ToolControlDatabase.DisplayClasses;
using ToolControlGUI.Tools.Filters;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.Tools
{
    /// <summary>
    /// The main screen's tool list of a location, counted for the filtered employee and for all users.
    /// </summary>
    public class ToolDisplayListVM : AbstractToolDisplayListVM
    {
        public ToolDisplayListVM(IDisplayManagerInfo info, WcfEmployee filteredEmployee, int filteredLocationId)
            : base(info, filteredEmployee, filteredLocationId, true)
        {
            Refresh(refreshWasPerformedByUser: false);
        }

        /// <summary>
        /// Opens the search on the tools that need verifying or confirming.
        /// </summary>
        protected override void HandleOnDemandConfirmVerificationRequest()
        {
            LaunchToolSearchVM(FilterInventoryPreActivateModes.NeedsVerifyOrConfirm);
        }

        /// <summary>
        /// Tools with a status that needs verifying or confirming; with an employee, only those issued to them.
        /// </summary>
        protected override IEnumerable<ToolDisplay> VerificationOnDemandCandidates(int? employeeId)
        {
            return Tools.Where(t => t.NeedsVerifyOrConfirm && (employeeId == null || t.IsIssuedForEmployee(employeeId.Value)));
        }
    }
}
