/*
 * Immutable description of one shutdown request: the mode, who asked, an optional update version,
 * whether to skip waiting for logout, and a callback for completion. LogInfo turns it into a
 * single log line.
 */
using ToolControlSystem;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared.Devices
{
    public class ShutdownRequestInfo
    {
        public ShutdownTypes ShutdownMode { get; }

        public string SoftwareUpdateVersion { get; }

        public string SourceName { get; }

        public bool DoNotWaitForLogout { get; }

        public System.Action ShutdownCompleteCallback { get; }

        public ShutdownRequestInfo(ShutdownTypes mode, string sourceName, string softwareUpdateVersion = null, bool doNotWaitForLogout = false, System.Action shutdownCompleteCallback = null)
        {
            ShutdownMode = mode;
            SourceName = sourceName;
            SoftwareUpdateVersion = softwareUpdateVersion;
            DoNotWaitForLogout = doNotWaitForLogout;
            ShutdownCompleteCallback = shutdownCompleteCallback;
        }

        public string LogInfo()
        {
            // A null version becomes empty, which gives text such as "Shutdown request X from Y, ,
            // DoNotWaitForLogout=False".
            return $"Shutdown request {ShutdownMode} from {SourceName}, {SoftwareUpdateVersion ?? string.Empty}, {nameof(DoNotWaitForLogout)}={DoNotWaitForLogout}";
        }
    }
}
