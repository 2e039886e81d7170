/*
 * Tests the diagnostics overlay, which gathers local, service and device logs into a zip file.
 * Each test does the same steps: build an overlay for an employee and, optionally, a device
 * location; write fake files under the test folder; start a run; answer the file picker with a zip
 * path; wait for success or a message overlay; then compare the sorted zip entry names. Device
 * files go under a folder named by the serial and service logs under a Service folder, which is
 * where these runs look for them. Log.LogFolder is static, so it is pointed at the test folder for
 * each run and restored in Dispose.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Common;
using ToolControlGUI.Diagnostics;
using ToolControlGUI.Shared;
using ToolControlGUI.Shared.FileManagement;
using ToolControlSystem.Enums;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;
using Xunit;

namespace ToolControlGUI.Tests
{
    /// <summary>
    /// The runs write Log.LogFolder, which other tests of the log share.
    /// </summary>
    [Collection("Log.LogFolder")]
    public class DiagnosticsTests : IDisposable
    {
        /// <summary>
        /// Read when each test instance is built, so Dispose can put back the folder the other log
        /// tests expect.
        /// </summary>
        private readonly string mOldLogFolder = Log.LogFolder;
        private const int DeviceLocationId = 2;
        private const string Serial = "BD-1001";
        /// <summary>
        /// Two days ago and yesterday are both whole past days, so a range can take one of them and
        /// leave the other out.
        /// </summary>
        private static readonly DateTime mDay1 = DateTime.Today.AddDays(-2);
        private static readonly DateTime mDay2 = DateTime.Today.AddDays(-1);

        public void Dispose() => Log.LogFolder = mOldLogFolder;

        /// <summary>
        /// Daily log name: "Log_", the day as year, month and day in eight digits, then ".txt".
        /// </summary>
        private static string LogName(DateTime day) => "Log_" + day.ToString("yyyyMMdd") + ".txt";

        /// <summary>
        /// Creates any missing parent folders. The content is the file's own path, so each file is
        /// non-empty and differs from the others.
        /// </summary>
        private static void WriteFile(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, path);
        }

        private static DiagnosticsOverlayVM NewOverlay(TestEnvironment env, int employeeId, int? deviceLocationId = null)
        {
            // The current employee decides which options the overlay shows. In these tests
            // employee 1 may include the service log and employee 2 may not.
            env.Info.CurrentEmployee = new WcfEmployee { Id = employeeId };
            Log.LogFolder = Path.Combine(env.Folder, "Logs");
            var vm = new DiagnosticsOverlayVM(env.Info, deviceLocationId);
            // Launch puts the overlay on env.Info.Overlays. The success and cancel checks later
            // watch that list.
            vm.Launch();
            return vm;
        }

        /// <summary>
        /// Starts the download and answers the file picker with a zip in the test folder.
        /// </summary>
        private static string Start(TestEnvironment env, DiagnosticsOverlayVM vm, string zip = null)
        {
            zip = zip ?? Path.Combine(env.Folder, "out.zip");
            vm.StartCommand.Execute(null);
            // The picker appears only after StartCommand runs, so the test polls for it instead of
            // reading the list at once.
            var picker = TestEnvironment.WaitFor(() => env.Info.Overlays.OfType<FilePickerOverlayVM>().FirstOrDefault());
            picker.FilePath = zip;
            picker.OkCommand.Execute(null);
            return zip;
        }

        private static string[] Entries(string zip)
        {
            using (var archive = ZipFile.OpenRead(zip))
            {
                // The names are sorted, so comparisons do not depend on the order in which entries
                // were written.
                return archive.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray();
            }
        }

        [Theory]
        [InlineData(1, true)]
        [InlineData(2, false)]
        public void WithoutDeviceTheZipHoldsTheLocalLogsOfTheChosenDaysAndTheServiceLogWhenPermitted(int employeeId, bool permitted)
        {
            using (var env = new TestEnvironment())
            {
                var vm = NewOverlay(env, employeeId);
                Assert.Equal(permitted, vm.ShowIncludeServiceLog);
                foreach (DateTime day in new[] { mDay1, mDay2 })
                {
                    WriteFile(Path.Combine(env.Folder, "Logs", LogName(day)));
                    WriteFile(Path.Combine(env.Folder, "Service", LogName(day)));
                }
                // The range covers only the older day, so the files for mDay2 must be left out of
                // the zip.
                vm.StartDate = mDay1;
                vm.EndDate = mDay1;

                string zip = Start(env, vm);

                TestEnvironment.WaitFor(() => vm.ShowSuccess);
                // Service logs sit under a Service/ prefix, and local logs sit at the root of the
                // zip.
                var expected = permitted ? new[] { LogName(mDay1), "Service/" + LogName(mDay1) } : new[] { LogName(mDay1) };
                Assert.Equal(expected, Entries(zip));
                vm.SuccessOkCommand.Execute(null);
                // Confirming success closes the overlay, which happens with a delay, so the test
                // waits for it to leave the list.
                TestEnvironment.WaitFor(() => !env.Info.Overlays.Contains(vm));
            }
        }

        [Fact]
        public void EveryRequestedDeviceFileArrivesThroughTheEventAndLandsInTheZipBeforeSuccess()
        {
            using (var env = new TestEnvironment())
            {
                var vm = NewOverlay(env, 2, DeviceLocationId);
                string device = Path.Combine(env.Folder, Serial);
                // The requested device files are two daily logs, the device database, the config
                // log, and one .evtx file for each WindowsEventLogTypes name.
                string[] deviceFiles = new[] { "Logs/" + LogName(mDay1), "Logs/" + LogName(mDay2), "Database/Device.db", "DeviceConfig.log" }
                    .Concat(Enum.GetNames(typeof(WindowsEventLogTypes)).Select(t => "EventLogs/" + t + ".evtx")).ToArray();
                // The cash status file is written as well, but it is expected at Data/ in the zip
                // root, not under the serial folder like the other device files.
                foreach (string file in deviceFiles.Append("Data/BdCashStatus.dat"))
                {
                    WriteFile(Path.Combine(device, file));
                }
                // Local logs are off, and employee 2 cannot include the service log, so the zip
                // holds only device content.
                vm.IncludeLocalLog = false;
                vm.StartDate = mDay1;
                vm.EndDate = mDay2;

                string zip = Start(env, vm);

                TestEnvironment.WaitFor(() => vm.ShowSuccess);
                var expected = deviceFiles.Select(f => Serial + "/" + f).Append("Data/BdCashStatus.dat").OrderBy(n => n);
                Assert.Equal(expected, Entries(zip));
            }
        }

        [Fact]
        public void ARetryAfterAFailedRunHoldsOnlyWhatTheRetryChose()
        {
            using (var env = new TestEnvironment())
            {
                var vm = NewOverlay(env, 2, DeviceLocationId);
                WriteFile(Path.Combine(env.Folder, Serial, "Logs", LogName(mDay1)));
                WriteFile(Path.Combine(env.Folder, Serial, "DeviceConfig.log"));
                // Only the device log and the config log stay selected for the first run.
                vm.IncludeDeviceData = vm.IncludeDeviceWindowsEventLogs = vm.IncludeDeviceDatabase = false;
                vm.StartDate = vm.EndDate = mDay1;
                // The zip's target folder is never created. The test then waits for the message
                // overlay that this run ends with.
                Start(env, vm, Path.Combine(env.Folder, "missing", "out.zip"));
                TestEnvironment.WaitFor(() => env.Info.Overlays.OfType<MessageOverlayVM>().FirstOrDefault());

                // The retry drops the device log, so a correct zip holds only the config log and
                // nothing left over from the failed run.
                vm.IncludeDeviceLog = false;
                string zip = Start(env, vm);

                TestEnvironment.WaitFor(() => vm.ShowSuccess);
                Assert.Equal(new[] { Serial + "/DeviceConfig.log" }, Entries(zip));
            }
        }

        [Fact]
        public void AMissingDeviceDataFileIsSkipped()
        {
            using (var env = new TestEnvironment())
            {
                var vm = NewOverlay(env, 2, DeviceLocationId);
                // Device data is the only source left on, and no Data file was written. The run
                // must still succeed with no message overlay.
                vm.IncludeLocalLog = vm.IncludeDeviceLog = vm.IncludeDeviceWindowsEventLogs = vm.IncludeDeviceDatabase = vm.IncludeDeviceConfigLog = false;

                Start(env, vm);

                TestEnvironment.WaitFor(() => vm.ShowSuccess);
                Assert.DoesNotContain(env.Info.Overlays, o => o is MessageOverlayVM);
            }
        }

        [Fact]
        public void NoSourceChosenAsksForOne()
        {
            using (var env = new TestEnvironment())
            {
                var vm = NewOverlay(env, 1, DeviceLocationId);
                // Employee 1 is used because that employee could include the service log, so every
                // source, the service log included, is switched off here.
                vm.IncludeLocalLog = vm.IncludeServiceLog = vm.IncludeDeviceLog = vm.IncludeDeviceData = false;
                vm.IncludeDeviceWindowsEventLogs = vm.IncludeDeviceDatabase = vm.IncludeDeviceConfigLog = false;

                vm.StartCommand.Execute(null);

                var message = TestEnvironment.WaitFor(() => env.Info.Overlays.OfType<MessageOverlayVM>().FirstOrDefault());
                Assert.Equal(GUIStrings.SelectOptionPrompt, message.Message);
                Assert.DoesNotContain(env.Info.Overlays, o => o is FilePickerOverlayVM);
            }
        }

        [Fact]
        public void ACancelledRunIgnoresALateEvent()
        {
            using (var env = new TestEnvironment())
            {
                var vm = NewOverlay(env, 2, DeviceLocationId);
                // Only the config log stays selected. The serial folder exists but holds no file
                // yet.
                vm.IncludeLocalLog = vm.IncludeDeviceLog = vm.IncludeDeviceData = vm.IncludeDeviceWindowsEventLogs = vm.IncludeDeviceDatabase = false;
                Directory.CreateDirectory(Path.Combine(env.Folder, Serial));
                string zip = Start(env, vm);
                // the device has no config log yet, so the worker waits for it
                TestEnvironment.WaitFor(() => vm.ProgressLog.Contains(GUIStrings.DeviceConfigLog + ": " + GUIStrings.Requested));

                // The run is cancelled first. Then the file appears and the service raises a
                // transfer request for it at the device location, which is the late event.
                vm.CancelCommand.Execute(null);
                WriteFile(Path.Combine(env.Folder, Serial, "DeviceConfig.log"));
                env.Service.FileTransferRequest(new WcfFileTransferRequest { Type = FileTypes.FullPath, FileName = "DeviceConfig.log" }, DeviceLocationId);
                // This gives any handler of the late event time to run before the checks.
                Thread.Sleep(500);

                Assert.False(vm.ShowSuccess);
                Assert.False(File.Exists(zip));
                Assert.DoesNotContain(vm, env.Info.Overlays);
                // The only trace of the run left afterwards is a single Cancelled message. There
                // must be no zip and no success.
                Assert.Equal(GUIStrings.Cancelled, env.Info.Overlays.OfType<MessageOverlayVM>().Single().Message);
            }
        }
    }
}
