/*
 * Declares handling of change-log updates: ManageUpdate takes a LogInfo and an event aggregator
 * and saves event logs only when asked; getters return the update type and current and previous
 * info as text; Validate and ValidateUpdate check against a LogInfo, display manager info or a
 * connection string.
 */
using Microsoft.Practices.Composite.Events;
using ToolControlDatabase.ChangeLogging;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;
using System.Collections.Generic;
using System.Data.Common;

namespace ToolControlGUI.Shared
{
    public interface IGuiUpdaterManager
    {
        void ManageUpdate(LogInfo logInfo, IEventAggregator eventAggregator, bool saveEventLogs = false);
        ConditionLocations ConditionLocation { get; }
        string GetUpdateType();
        string GetUpdateInfo();
        string GetPreviousInfo();
        void SendUpdateToService(IDisplayManagerInfo info);
        List<ValidationError> Validate(LogInfo logInfo);
        void ValidateUpdate(IDisplayManagerInfo info);
        void ValidateUpdate(DbConnectionStringBuilder dbConnectionString);
    }
}
