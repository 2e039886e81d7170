using System;
using Common;
using ToolControlSystem;
using ToolControlSystem.Enums;

namespace ToolControlGUI.ServiceInterface
{
    public static class ServiceOperationWrapper
    {
        /// <summary>
        /// Runs a service call. A ToolControlException from it passes through unchanged; any other failure is
        /// rethrown as is, or, when convertToToolControlException is set, as a ToolControlException
        /// with ServiceConnectionRequired at the given location.
        /// </summary>
        public static void TryServiceOp_Exception(IDisplayManagerInfo info, ConditionLocations location, Action serviceOp,
            bool convertToToolControlException = false)
        {
            try
            {
                serviceOp();
            }
            catch (Exception e) when (convertToToolControlException && !(e is ToolControlException))
            {
                Log.Write(e);
                throw new ToolControlException(new ConditionInfo(ConditionCodes.ServiceConnectionRequired, location, e.Message));
            }
        }
    }
}
