/*
 * Diagnostic test monitors that carry an integer key, a settable sub key and a condition location.
 * Finishing wraps the error code, that location and optional details into a ConditionInfo for the
 * base class. The derived monitor finishes through the base with logging on, then assigns the
 * state value it is given, and its SetCurrentState override ignores results.
 */
namespace ToolControlGUI.Diagnostics
{
    using ToolControlSystem;
    using ToolControlSystem.Enums;

    public class DiagnosticsCustomCurrentStateTestMonitor : DiagnosticTestMonitor
    {
        public DiagnosticsCustomCurrentStateTestMonitor(int key, string displayName, ConditionLocations location)
            : base(key, displayName, location)
        {
        }

        /// <summary>
        /// Sets CurrentState only after the base finish has run, so the value passed here is the
        /// one left in place.
        /// </summary>
        public void Finish(ConditionCodes errorCode, DiagnosticsTestStateValues stateValue, string details = null)
        {
            base.Finish(errorCode, details, true);
            this.CurrentState = stateValue;
        }

        public override void SetCurrentState(ConditionInfo result)
        {
            // do nothing
        }

        /// <summary>
        /// Hides the inherited three-argument Finish when called through this type, so callers must
        /// supply a state value. A call made through a DiagnosticTestMonitor reference still
        /// reaches the base method.
        /// </summary>
        public new void Finish(ConditionCodes errorCode, string details = null, bool logResult = true)
        {
            throw new System.NotSupportedException();
        }
    }

    public class DiagnosticTestMonitor : AbstractDiagnosticTest
    {
        public DiagnosticTestMonitor(int key, string displayName, ConditionLocations location, bool isWarningOnly = false, bool isInfoOnly = false)
            : base(displayName, isWarningOnly, isInfoOnly)
        {
            this.Key = key;
            this.Location = location;
        }

        public int Key { get; }

        public int SubKey { get; set; }

        public ConditionLocations Location { get; }

        public void Finish(ConditionCodes errorCode, string details = null, bool logResult = true)
        {
            this.Finish(new ConditionInfo(errorCode, this.Location, details), logResult);
        }
    }
}
