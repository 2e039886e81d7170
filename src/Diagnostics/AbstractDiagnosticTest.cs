/*
 * Base for a diagnostic test: Finish maps a ConditionInfo to a display state through the
 * overridable SetCurrentState and can log the result, with each state change raised for bound
 * views.
 */
using Common;
using ToolControlSystem;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Diagnostics
{
    /// <summary>
    /// One diagnostic check; Finish derives its state from its result.
    /// </summary>
    public abstract class AbstractDiagnosticTest : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Stays NotRun until Finish or a subclass sets it.
        /// </summary>
        private DiagnosticsTestStateValues mCurrentState = DiagnosticsTestStateValues.NotRun;

        protected AbstractDiagnosticTest(string displayName, bool isWarningOnly, bool isInfoOnly)
        {
            DisplayName = displayName;
            IsWarningOnly = isWarningOnly;
            IsInfoOnly = isInfoOnly;
        }

        public string DisplayName { get; }

        public bool IsWarningOnly { get; }

        public bool IsInfoOnly { get; }

        public DiagnosticsTestStateValues CurrentState
        {
            get => mCurrentState;
            protected set
            {
                mCurrentState = value;
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged("CurrentState");
            }
        }

        /// <summary>
        /// Passed for ConditionCodes.None; otherwise Info, Warning or Failed as the test is flagged.
        /// </summary>
        public virtual void SetCurrentState(ConditionInfo result)
        {
            // A test flagged both info-only and warning-only ends as Info, since that flag is
            // checked first.
            if (result.Condition == ConditionCodes.None)
            {
                CurrentState = DiagnosticsTestStateValues.Passed;
            }
            else if (IsInfoOnly)
            {
                CurrentState = DiagnosticsTestStateValues.Info;
            }
            else if (IsWarningOnly)
            {
                CurrentState = DiagnosticsTestStateValues.Warning;
            }
            else
            {
                // Only a test flagged neither way reports Failed.
                CurrentState = DiagnosticsTestStateValues.Failed;
            }
        }

        public void Finish(ConditionInfo result, bool logResult)
        {
            // Overrides of SetCurrentState run here, so a subclass can replace the default
            // mapping.
            SetCurrentState(result);
            if (logResult)
            {
                // the result only: a subclass may set its state after this
                Log.Write($"Diagnostic test {DisplayName}: {result.DevInfo()}");
            }
        }
    }
}
