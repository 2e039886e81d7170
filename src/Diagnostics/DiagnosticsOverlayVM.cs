/*
 * Collects diagnostic files into one zip archive at a path the user picks, then shows progress and
 * finally success. The constructor reads the employee's permissions and the device's location type
 * and serial, then sets which options are shown and checked. Starting checks that at least one
 * option is set and opens a file picker. The picker callback runs on a background task: it adds
 * the service log, device data files and local logs directly, and sends transfer requests to the
 * device. Device replies arrive through FileTransferRequestUpdateEvent into a queue guarded by
 * mLockObject, where a background thread waits for them with Monitor.Wait. Cancelling sets
 * mCancelled and pulses that thread awake.
 */
namespace ToolControlGUI.Diagnostics
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using Common;
    using ToolControlDatabase;
    using ToolControlDatabase.Getters;
    using ToolControlDatabase.Update;
    using ToolControlGUI.ServiceInterface;
    using ToolControlGUI.Shared;
    using ToolControlGUI.Shared.FileManagement;
    using ToolControlOperations.EventLog;
    using ToolControlOperations.FileTransfer;
    using ToolControlSystem;
    using ToolControlSystem.Enums;
    using ToolControlSystem.LocalizedText;
    using ToolControlSystem.Wcf;
    
    public class DiagnosticsOverlayVM : AbstractStandardDeviceOverlayVM
    {
        /// <summary>
        /// The permission enum value is cast to an int and used as an index into the bool array
        /// that GetEmployeeCombinedPermissions returns.
        /// </summary>
        private const int ServiceLogPermissionIndex = (int)Permissions.DiagnosticsServiceLogs;

        private readonly IDisplayManagerInfo mInfo;
        private readonly int? mDeviceLocationId;
        private readonly LocationTypes mDeviceLocationType;
        private readonly string mDeviceSerialNumber;
        /// <summary>
        /// Guards mDeviceFileTransferQueue and is the monitor on which the event handler pulses and
        /// the background worker waits.
        /// </summary>
        private readonly object mLockObject = new object();
        /// <summary>
        /// Holds the whole progress text; the ProgressLog setter appends to it instead of replacing
        /// it, and ProgressMode clears it.
        /// </summary>
        private readonly StringBuilder mProgressLog = new StringBuilder();
        /// <summary>
        /// Filled by OnFileTransferComplete on the event's thread and drained by
        /// BackgroundDeviceFileTransfer; every access is inside a lock on mLockObject.
        /// </summary>
        private readonly Queue<WcfFileTransferRequest> mDeviceFileTransferQueue;
        /// <summary>
        /// Checked by the event handler and the worker to drop replies and stop waiting. InputMode
        /// and ProgressMode set it, and CancelCommandExecute sets it to true.
        /// </summary>
        private bool mCancelled;
        /// <summary>
        /// These four hold the Update objects returned by the transfer requesters. A non-null value
        /// tells the worker that this kind of file is still awaited, and its serial number is used
        /// to match replies.
        /// </summary>
        private WcfFileTransferRequest mDeviceFilesRequest;
        private WcfFileTransferRequest mDeviceDbRequest;
        private WcfFileTransferRequest mDeviceWindowsEventLogRequest;
        private WcfFileTransferRequest mDeviceConfigLogRequest;
        private bool mShowInputControls;
        private bool mShowProgressLog;
        private bool mShowSuccess;
        private DateTime mStartDate;
        private DateTime mEndDate;
        private bool mIncludeServiceLog;
        private bool mIncludeLocalLog;
        private bool mIncludeDeviceLog;
        private bool mIncludeDeviceConfigLog;
        private bool mIncludeDeviceData;
        private bool mIncludeDeviceWindowsEventLogs;
        private bool mIncludeDeviceDatabase;

        /// <summary>
        /// A null deviceLocationId means no device is involved: the device options stay hidden and
        /// unchecked, and no transfer event subscription is made.
        /// </summary>
        public DiagnosticsOverlayVM(IDisplayManagerInfo info, int? deviceLocationId = null)
            : base(string.Empty, info)
        {
            this.mInfo = info;
            this.mDeviceLocationId = deviceLocationId;
            this.mDeviceFileTransferQueue = new Queue<WcfFileTransferRequest>();
            // Start and end both default to today; the end is widened by one day when the download
            // window is built.
            this.StartDate = DateTime.Today.Date;
            this.EndDate = DateTime.Today.Date;
            this.IncludeLocalLog = true;

            // show options
            this.ShowIncludeAdminClientLog = info.GuiType == GuiTypes.AdminClient;
            this.ShowIncludeDeviceData = deviceLocationId.HasValue;
            this.ShowIncludeDeviceLog = deviceLocationId.HasValue;
            this.ShowIncludeDeviceConfigLog = deviceLocationId.HasValue;

            // Device options are checked by default whenever they are shown. Windows event logs
            // and the database follow ShowIncludeDeviceLog because they have no show flag of their
            // own.
            this.IncludeDeviceData = this.ShowIncludeDeviceData;
            this.IncludeDeviceLog = this.ShowIncludeDeviceLog;
            this.IncludeDeviceWindowsEventLogs = this.ShowIncludeDeviceLog;
            this.IncludeDeviceDatabase = this.ShowIncludeDeviceLog;
            this.IncludeDeviceConfigLog = this.ShowIncludeDeviceConfigLog;

            // checking for admin restrictions
            using (DbConnection dbConnection = DalFactory.GetDbConnection(this.mInfo.DbConnectionString))
            {
                // The connection is opened before the permission and location queries that use it,
                // and it is disposed when the using block ends.
                dbConnection.Open();

                ProfileDb profileUpdate = new ProfileDb(dbConnection);
                // Permissions are read for the current employee at the root location id, not at
                // the device's location.
                bool[] employeeCombinedPermissions =
                    profileUpdate.GetEmployeeCombinedPermissions(
                        this.mInfo.CurrentEmployee.Id,
                        EventLog.ROOT_LOCATION_ID);

                // The service log option is shown, and preselected, only when the employee holds
                // that permission.
                this.ShowIncludeServiceLog = employeeCombinedPermissions[ServiceLogPermissionIndex];
                this.IncludeServiceLog = this.ShowIncludeServiceLog;

                // The device's location type and serial number are stored here for
                // GetDeviceDataList, which needs both when device data is downloaded.
                if (this.mDeviceLocationId.HasValue)
                {
                    WcfLocation locationDb = new WcfLocationGetter(dbConnection).GetByPrimaryKey(this.mDeviceLocationId.Value);
                    this.mDeviceLocationType = locationDb.LocationType;

                    WcfDevice wcfDeviceDb = new WcfDeviceGetter(dbConnection).GetByInventoryLocationId(this.mDeviceLocationId.Value);
                    this.mDeviceSerialNumber = wcfDeviceDb.SerialNumber;
                }
            }

            // Always executable. Exceptions from StartExecute go to the error handler under this
            // command's condition location.
            this.StartCommand =
                new AdvancedCommand(this.mInfo.ErrorHandlerFactory, ConditionLocations.DiagnosticsOverlayAdminStartException, HandlerType.DisplayOverlay_Background, true)
                    {
                        CanExecuteDelegate = x => true,
                        ExecuteDelegate = x => this.StartExecute()
                    };

            this.SuccessOkCommand =
                new AdvancedCommand(this.mInfo.ErrorHandlerFactory, ConditionLocations.DiagnosticsOverlayAdminSuccessOkException, HandlerType.DisplayOverlay_Background, true)
                    {
                        CanExecuteDelegate = x => true,
                        ExecuteDelegate = x => this.SuccessOkCommandExecute()
                    };

            // Subscribed only when there is a device to receive transfers from; Finish
            // unsubscribes under the same condition.
            if (this.mDeviceLocationId.HasValue)
            {
                this.mInfo.EventManager.GetEvent<FileTransferRequestUpdateEvent>().Subscribe(this.OnFileTransferComplete, true);
            }

            // The overlay opens on the option inputs with the cancel flag cleared.
            this.InputMode();
        }

        /// <summary>
        /// The getter returns all accumulated text. Each set adds a line prefixed " -- " and raises
        /// a change, so setting "A" then "B" reads back as " -- A" and " -- B" on separate lines.
        /// </summary>
        public string ProgressLog
        {
            get
            {
                return this.mProgressLog.ToString();
            }

            private set
            {
                this.mProgressLog.AppendLine(" -- " + value);
                this.OnPropertyChanged("ProgressLog");
            }
        }

        public string DestinationFilePath { get; private set; }

        #region InputModeControls

        /// <summary>
        /// The three mode flags raise a change only when the value actually differs.
        /// </summary>
        public bool ShowInputControls
        {
            get
            {
                return this.mShowInputControls;
            }

            private set
            {
                if (value != this.mShowInputControls)
                {
                    this.mShowInputControls = value;
                    this.OnPropertyChanged("ShowInputControls");
                }
            }
        }

        /// <summary>
        /// Passing true marks the run as cancelled, which makes any later replies and a
        /// still-waiting worker stop. The failure path uses it that way.
        /// </summary>
        private void InputMode(bool cancelled = false)
        {
            this.ShowInputControls = true;
            this.ShowProgressLog = false;
            this.ShowSuccess = false;

            this.mCancelled = cancelled;
        }

        #endregion

        #region ProgressModeControls

        public bool ShowProgressLog
        {
            get
            {
                return this.mShowProgressLog;
            }

            private set
            {
                if (value != this.mShowProgressLog)
                {
                    this.mShowProgressLog = value;
                    this.OnPropertyChanged("ShowProgressLog");
                }
            }
        }

        /// <summary>
        /// This resets the cancel flag, the log and the device requests before a new run, so a
        /// previous run neither stops the new worker nor adds its files.
        /// </summary>
        private void ProgressMode()
        {
            this.ShowInputControls = false;
            this.ShowProgressLog = true;
            this.ShowSuccess = false;

            this.mCancelled = false;
            this.mProgressLog.Clear();
            this.mDeviceFilesRequest = this.mDeviceDbRequest = this.mDeviceWindowsEventLogRequest = this.mDeviceConfigLogRequest = null;
            // The queue is shared with the event handler's thread, so it is cleared under the same
            // lock that handler uses.
            lock (this.mLockObject)
            {
                this.mDeviceFileTransferQueue.Clear();
            }
        }

        #endregion

        #region SuccessModeControls

        public bool ShowSuccess
        {
            get
            {
                return this.mShowSuccess;
            }

            private set
            {
                if (value != this.mShowSuccess)
                {
                    this.mShowSuccess = value;
                    this.OnPropertyChanged("ShowSuccess");
                }
            }
        }

        /// <summary>
        /// Entered only through Success, after every requested part has been added to the archive.
        /// </summary>
        private void SuccessMode()
        {
            this.ShowInputControls = false;
            this.ShowProgressLog = false;
            this.ShowSuccess = true;
        }

        #endregion

        #region Options

        /// <summary>
        /// The show flags are get-only and are set once in the constructor.
        /// </summary>
        public bool ShowIncludeDeviceLog { get; }
        
        public bool ShowIncludeDeviceConfigLog { get; }

        public bool ShowIncludeDeviceData { get; }

        public bool ShowIncludeAdminClientLog { get; }
        
        public bool ShowIncludeServiceLog { get; }

        /// <summary>
        /// The date setters raise a change on every set. The values are read only when a download
        /// starts.
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return this.mStartDate;
            }

            set
            {
                this.mStartDate = value;
                this.OnPropertyChanged("StartDate");
            }
        }

        public DateTime EndDate
        {
            get
            {
                return this.mEndDate;
            }

            set
            {
                this.mEndDate = value;
                this.OnPropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// Each include flag is read when the run starts and again in later steps, so changes made
        /// during a run can affect those later checks.
        /// </summary>
        public bool IncludeServiceLog
        {
            get
            {
                return this.mIncludeServiceLog;
            }

            set
            {
                this.mIncludeServiceLog = value;
                this.OnPropertyChanged("IncludeServiceLog");
            }
        }

        public bool IncludeLocalLog
        {
            get
            {
                return this.mIncludeLocalLog;
            }

            set
            {
                this.mIncludeLocalLog = value;
                this.OnPropertyChanged("IncludeLocalLog");
            }
        }

        public bool IncludeDeviceLog
        {
            get
            {
                return this.mIncludeDeviceLog;
            }

            set
            {
                this.mIncludeDeviceLog = value;
                this.OnPropertyChanged("IncludeDeviceLog");
            }
        }
        
        public bool IncludeDeviceConfigLog
        {
            get
            {
                return this.mIncludeDeviceConfigLog;
            }

            set
            {
                this.mIncludeDeviceConfigLog = value;
                this.OnPropertyChanged("IncludeDeviceConfigLog");
            }
        }

        public bool IncludeDeviceData
        {
            get
            {
                return this.mIncludeDeviceData;
            }

            set
            {
                this.mIncludeDeviceData = value;
                this.OnPropertyChanged("IncludeDeviceData");
            }
        }

        public bool IncludeDeviceWindowsEventLogs
        {
            get
            {
                return this.mIncludeDeviceWindowsEventLogs;
            }

            set
            {
                this.mIncludeDeviceWindowsEventLogs = value;
                this.OnPropertyChanged("IncludeDeviceWindowsEventLogs");
            }
        }

        public bool IncludeDeviceDatabase
        {
            get
            {
                return this.mIncludeDeviceDatabase;
            }

            set
            {
                this.mIncludeDeviceDatabase = value;
                this.OnPropertyChanged("IncludeDeviceDatabase");
            }
        }

        #endregion

        #region StartCommand

        public System.Windows.Input.ICommand StartCommand { get; }

        /// <summary>
        /// When all seven include flags are false, only a prompt is shown. Otherwise a file picker
        /// opens with a default name of the form ToolControlSystemLogs.&lt;start
        /// yyyyMMdd&gt;.&lt;end yyyyMMdd&gt;.zip built from the chosen dates.
        /// </summary>
        private void StartExecute()
        {
            if (!this.IncludeServiceLog &&
                !this.IncludeDeviceLog &&
                !this.IncludeDeviceData &&
                !this.IncludeLocalLog &&
                !this.IncludeDeviceWindowsEventLogs &&
                !this.IncludeDeviceDatabase &&
                !this.IncludeDeviceConfigLog)
            {
                Log.Write("No options selected for download");

                new MessageOverlayVM(GUIStrings.SelectOptionPrompt, this.mInfo).Launch();
            }
            else
            {
                string fileName = string.Format(
                    "ToolControlSystemLogs.{0:yyyyMMdd}.{1:yyyyMMdd}.zip", this.mStartDate, this.mEndDate);

                // get destination file
                new FilePickerOverlayVM(
                    GUIStrings.Select + ": " + GUIStrings.Destination,
                    FilePickerTypes.Diagnostics,
                    false,
                    this.OnDestinationFileSelected,
                    this.mInfo,
                    fileName).Launch();
            }
        }

        /// <summary>
        /// Builds the list of device data files to fetch for a location type, each tagged with the
        /// device serial. A deposit box storage unit gets 2 exception lists plus 5 file types for
        /// each index 1 to 14, so 2 + 14 × 5 = 72 requests. Other supported types get one request.
        /// Pinpad, inventory container and IAID reader types throw NotSupportedException, and any
        /// type not listed throws NotImplementedException.
        /// </summary>
        public static List<WcfFileTransferRequest> GetDeviceDataList(LocationTypes locationType, string deviceSerialNumber)
        {
            List<WcfFileTransferRequest> requestList = new List<WcfFileTransferRequest>();

            switch (locationType)
            {
                case LocationTypes.DepositBoxStorage:
                    requestList.Add(new WcfFileTransferRequest
                    {
                        Type = FileTypes.DbsExceptionList,
                        SerialNumber = deviceSerialNumber
                    });
                    requestList.Add(new WcfFileTransferRequest
                    {
                        Type = FileTypes.DsExceptionList,
                        SerialNumber = deviceSerialNumber
                    });
                    // The index runs from 1 to 14 inclusive and is stored as TypeIndex on each
                    // request.
                    for (int i = 1; i <= 14; i++)
                    {
                        requestList.Add(new WcfFileTransferRequest
                        {
                            Type = FileTypes.DbsBatchDatafile,
                            TypeIndex = i,
                            SerialNumber = deviceSerialNumber
                        });
                        requestList.Add(new WcfFileTransferRequest
                        {
                            Type = FileTypes.DbsCurrencyCountsCsv,
                            TypeIndex = i,
                            SerialNumber = deviceSerialNumber
                        });
                        requestList.Add(new WcfFileTransferRequest
                        {
                            Type = FileTypes.DbsSealExceptionEvents,
                            TypeIndex = i,
                            SerialNumber = deviceSerialNumber
                        });
                        requestList.Add(new WcfFileTransferRequest
                        {
                            Type = FileTypes.DbsDepositTransactionCsv,
                            TypeIndex = i,
                            SerialNumber = deviceSerialNumber
                        });
                        requestList.Add(new WcfFileTransferRequest
                        {
                            Type = FileTypes.DbsAccuDepositBehaviors,
                            TypeIndex = i,
                            SerialNumber = deviceSerialNumber
                        });
                    }

                    break;
                case LocationTypes.DepositStorage:
                    requestList.Add(new WcfFileTransferRequest
                    {
                        Type = FileTypes.DsExceptionList,
                        SerialNumber = deviceSerialNumber
                    });

                    break;
                case LocationTypes.ChangeMachineStorage:
                    requestList.Add(new WcfFileTransferRequest
                    {
                        Type = FileTypes.DsExceptionList,
                        SerialNumber = deviceSerialNumber
                    });

                    break;
                case LocationTypes.BillDispenser:
                    requestList.Add(new WcfFileTransferRequest
                    {
                        Type = FileTypes.BdCashStatus,
                        SerialNumber = deviceSerialNumber
                    });

                    break;
                case LocationTypes.QuarterDispenser:
                    requestList.Add(new WcfFileTransferRequest
                    {
                        Type = FileTypes.DsExceptionList,
                        SerialNumber = deviceSerialNumber
                    });
                    break;
                case LocationTypes.Pinpad:
                case LocationTypes.InventoryContainer:
                case LocationTypes.IaidReader:
                    throw new NotSupportedException(locationType.ToString());
                default:
                    throw new NotImplementedException(locationType.ToString());
            }

            return requestList;
        }

        /// <summary>
        /// Runs the whole collection on a background task whose display handler reports exceptions.
        /// The synchronous parts finish here; device transfers are handed off to a worker thread.
        /// </summary>
        private void OnDestinationFileSelected(string filePath)
        {
            ThreadHelper.BackgroundTaskWithDisplayHandler(
                ConditionLocations.DiagnosticsOverlayOnFileSelection,
                this.mInfo,
                () =>
                    {
                        // A null path means the picker was cancelled; the overlay stays in input
                        // mode and nothing is reset.
                        if (filePath == null)
                        {
                            Log.Write("User cancelled");
                            return;
                        }

                        this.DestinationFilePath = filePath;
                        // Resets flags, the log, the four requests and the queue before any
                        // request is sent. Replies to an earlier run therefore cannot count toward
                        // this one.
                        this.ProgressMode();

                        try
                        {
                            this.ProgressLog = GUIStrings.Diagnostics + ": " + GUIStrings.Start;

                            // delete existing file
                            if (File.Exists(filePath))
                            {
                                // The existing file is deleted so the entries added below go into
                                // a new archive rather than one left from before.
                                Log.Write("Deleting existing file " + filePath);
                                this.ProgressLog = GUIStrings.FileExists + ": " + GUIStrings.Deleting + " (" + this.DestinationFilePath + ")";
                                File.Delete(filePath);
                            }

                            // verify service connection
                            if (this.mDeviceLocationId.HasValue || this.IncludeServiceLog)
                            {
                                // A stream connection is required whenever a device is involved or
                                // the service log is included, because both are read through
                                // StreamInterface.
                                if (this.mInfo.StreamInterface == null)
                                {
                                    throw new ToolControlException(
                                        new ConditionInfo(
                                            ConditionCodes.ServiceConnectionRequired,
                                            ConditionLocations.DiagnosticsOverlayOnFileSelection,
                                            GUIStrings.ServiceConnectionRequired));
                                }
                            }

                            this.ProgressLog = GUIStrings.ServiceConnection + ": " + GUIStrings.Verified;

                            // The window starts at local midnight of the start date and ends at
                            // local midnight after the end date, both converted to UTC. With start
                            // and end on the same day, the window covers exactly that one 24-hour
                            // day. The service log, device logs and local logs all use this
                            // window.
                            DateTime startServerDateTime = this.mStartDate.Date.ToUniversalTime();
                            DateTime endServerDateTime = this.mEndDate.Date.ToUniversalTime().AddDays(1);

                            // request device files
                            if (this.mDeviceLocationId.HasValue && this.IncludeDeviceLog)
                            {
                                Log.Write(
                                    "Requesting device logs (" + this.mStartDate.ToShortDateString()
                                    + " - " + this.mEndDate.ToShortDateString() + ") for " + filePath);

                                WcfFileTransferRequest logsRequest =
                                    new WcfFileTransferRequest
                                        {
                                            Type = FileTypes.LogsDiagnostics,
                                            StartTime = startServerDateTime,
                                            EndTime = endServerDateTime
                                        };

                                FileTransferGuiRequester requestFileDownload = new FileTransferGuiRequester(
                                    logsRequest,
                                    this.mDeviceLocationId.Value);
                                requestFileDownload.Execute(this.mInfo);
                                this.mDeviceFilesRequest = requestFileDownload.Update;

                                this.ProgressLog = GUIStrings.DeviceLogs + ": " + GUIStrings.Requested + " (" + this.mDeviceFilesRequest.SerialNumber + ")";
                            }

                            //// request service log
                            if (this.IncludeServiceLog)
                            {
                                Log.Write(
                                    "Adding service log (" + this.mStartDate.ToShortDateString()
                                    + " - " + this.mEndDate.ToShortDateString() + ") to " + filePath);

                                this.ProgressLog = GUIStrings.ServiceLogs + ": " + GUIStrings.Downloading;

                                ServiceLogGetter serviceLogGetter = new ServiceLogGetter(
                                    this.mInfo.StreamInterface,
                                    startServerDateTime,
                                    endServerDateTime);

                                StreamSaving.AddZippedStreamToZipFile(filePath, serviceLogGetter.TheStream);
                            }

                            // also request device data files
                            if (this.mDeviceLocationId.HasValue && this.IncludeDeviceData)
                            {
                                this.ProgressLog = GUIStrings.Device + " " + GUIStrings.Data + ": " + GUIStrings.Downloading;

                                foreach (WcfFileTransferRequest dataFile in DiagnosticsOverlayVM.GetDeviceDataList(this.mDeviceLocationType, this.mDeviceSerialNumber))
                                {
                                    try
                                    {
                                        ServiceOperationWrapper.TryServiceOp_Exception(
                                            this.mInfo,
                                            ConditionLocations.DiagnosticsOverlayOnFileSelectionDeviceDataFiles,
                                            () =>
                                                {
                                                    // The path from FileTypesLocator is used in the log
                                                    // and progress lines and is passed to the zip call
                                                    // along with the downloaded stream.
                                                    string filePathToDownload =
                                                    new FileTypesLocator(dataFile, string.Empty, false).FullPath;

                                                    Log.Write(
                                                        "Adding device data file " + filePathToDownload
                                                        + " to " + filePath);

                                                    StreamSaving.AddRawStreamToZipFile(
                                                        filePath,
                                                        filePathToDownload,
                                                        new ServiceStreamGetter(this.mInfo.StreamInterface, dataFile).TheStream);

                                                    this.ProgressLog =
                                                    filePathToDownload + ": " + GUIStrings.Complete;
                                                },
                                            true);
                                    }
                                    catch (ToolControlException tcex)
                                    {
                                        if (tcex.Condition.Condition == ConditionCodes.FolderDoesNotExist)
                                        {
                                            Log.Write("File does not exist");
                                        }
                                        else
                                        {
                                            Log.Write(tcex.Condition.DevInfo());
                                        }
                                    }
                                }
                            }

                            // also request windows event logs
                            if (this.mDeviceLocationId.HasValue && this.IncludeDeviceWindowsEventLogs)
                            {
                                Log.Write("Requesting device windows event logs for " + filePath);

                                WcfFileTransferRequest windowsEventLogRequest =
                                    new WcfFileTransferRequest
                                        {
                                            Type = FileTypes.LogsWinEvent
                                        };

                                // Sends one request per WindowsEventLogTypes value, reusing the
                                // same request object with TypeIndex changed each time. The field
                                // keeps only the last Update. The worker matches these replies by
                                // serial alone and tracks which log types are still due in its own
                                // list.
                                foreach (WindowsEventLogTypes logType in Enum.GetValues(typeof(WindowsEventLogTypes)))
                                {
                                    windowsEventLogRequest.TypeIndex = (int)logType;

                                    FileTransferGuiRequester requestFileDownload = new FileTransferGuiRequester(
                                        windowsEventLogRequest,
                                        this.mDeviceLocationId.Value);
                                    requestFileDownload.Execute(this.mInfo);
                                    this.mDeviceWindowsEventLogRequest = requestFileDownload.Update;
                                    this.ProgressLog = $"{GUIStrings.WindowsEventLogs} {logType}: {GUIStrings.Requested} ({this.mDeviceWindowsEventLogRequest.SerialNumber})";
                                }
                            }

                            // also request device database
                            if (this.mDeviceLocationId.HasValue && this.IncludeDeviceDatabase)
                            {
                                Log.Write("Requesting device database for " + filePath);

                                // The database is requested with the file name "Device", and its
                                // reply comes back as DatabaseZipped.
                                WcfFileTransferRequest databaseRequest =
                                    new WcfFileTransferRequest
                                        {
                                            Type = FileTypes.Database,
                                            FileName = "Device"
                                        };

                                FileTransferGuiRequester requestFileDownload = new FileTransferGuiRequester(
                                    databaseRequest,
                                    this.mDeviceLocationId.Value);
                                requestFileDownload.Execute(this.mInfo);
                                this.mDeviceDbRequest = requestFileDownload.Update;

                                this.ProgressLog = GUIStrings.Database + ": " + GUIStrings.Requested + " (" + this.mDeviceDbRequest.SerialNumber + ")";
                            }
                            
                            // also request device config log
                            if (this.mDeviceLocationId.HasValue && this.IncludeDeviceConfigLog)
                            {
                                Log.Write("Requesting device config log for " + filePath);

                                // The config log is requested as a FullPath file named
                                // DeviceConfig.log, and its reply comes back as FullPathZipped.
                                WcfFileTransferRequest configLogRequest =
                                    new WcfFileTransferRequest
                                        {
                                            Type = FileTypes.FullPath,
                                            FileName = @"DeviceConfig.log"
                                        };

                                FileTransferGuiRequester requestFileDownload = new FileTransferGuiRequester(
                                    configLogRequest,
                                    this.mDeviceLocationId.Value);
                                requestFileDownload.Execute(this.mInfo);
                                this.mDeviceConfigLogRequest = requestFileDownload.Update;

                                this.ProgressLog = GUIStrings.DeviceConfigLog + ": " + GUIStrings.Requested + " (" + this.mDeviceConfigLogRequest.SerialNumber + ")";
                            }

                            // write local logs
                            if (this.IncludeLocalLog)
                            {
                                Log.Write(
                                    "Adding local logs (" + this.mStartDate.ToShortDateString()
                                    + " - " + this.mEndDate.ToShortDateString() + ") to " + filePath);

                                if (this.mInfo.GuiType == GuiTypes.AdminClient)
                                {
                                    this.ProgressLog = GUIStrings.AdminClientLogs + ": " + GUIStrings.Adding;
                                }

                                StreamSaving.AddFilesToZipFile(
                                    filePath,
                                    Log.GetRangeOfLogs(startServerDateTime, endServerDateTime));
                            }

                            // if any device files requested, stay in this state until done
                            if (this.mDeviceLocationId.HasValue
                                && (this.IncludeDeviceLog || this.IncludeDeviceConfigLog || this.IncludeDeviceDatabase || this.IncludeDeviceWindowsEventLogs))
                            {
                                Log.Write("Starting background device files download process for " + filePath);
                                // The thread is a background thread, so it does not keep the
                                // process alive if the application exits while it is still
                                // waiting.
                                new Thread(this.BackgroundDeviceFileTransfer) { IsBackground = true, Name = "FileTransferBackgroundThread" }.Start();
                            }
                            else
                            {
                                this.Success();
                            }
                        }
                        catch (Exception)
                        {
                            // On any failure, the overlay returns to input mode with the cancelled
                            // flag set, so late replies and any worker are dropped. The exception
                            // is rethrown for the display handler to report.
                            this.InputMode(true);
                            throw;
                        }
                    },
                null);
        }

        /// <summary>
        /// Runs for every transfer update the event publishes, including ones unrelated to this
        /// run. Filtering happens in the worker, and nothing is queued once the run is cancelled.
        /// </summary>
        private void OnFileTransferComplete(WcfFileTransferRequest[] requests)
        {
            if (this.mCancelled)
            {
                Log.Write("Received event in cancelled transfer " + this.DestinationFilePath);
                return;
            }

            lock (this.mLockObject)
            {
                foreach (WcfFileTransferRequest transferRequest in requests)
                {
                    this.mDeviceFileTransferQueue.Enqueue(transferRequest);
                }

                // Pulse wakes the single worker, and it is issued while still holding the lock, as
                // Monitor requires.
                Monitor.Pulse(this.mLockObject);
            }
        }

        /// <summary>
        /// Works out which kinds are still pending from the non-null request fields, then takes
        /// replies from the queue until none are pending. It adds each matching reply's stream to
        /// the archive and ends in Success.
        /// </summary>
        private void BackgroundDeviceFileTransfer()
        {
            ExceptionHelper.ExceptionDisplayHandler(
                ConditionLocations.DiagnosticsOverlayOnDeviceFilesComplete,
                this.mInfo,
                () =>
                    {
                        bool logsPending = this.mDeviceFilesRequest != null;
                        bool eventLogsPending = this.mDeviceWindowsEventLogRequest != null;
                        bool dbPending = this.mDeviceDbRequest != null;
                        bool configPending = this.mDeviceConfigLogRequest != null;
                        // Starts with every event log type; each matching reply removes its type,
                        // and the event logs count as done once the list is empty. With N enum
                        // values, N matching replies are needed.
                        List<WindowsEventLogTypes> eventLogTypesPending = ((WindowsEventLogTypes[])Enum.GetValues(typeof(WindowsEventLogTypes))).ToList();

                        try
                        {
                            while (logsPending || eventLogsPending || dbPending || configPending)
                            {
                                WcfFileTransferRequest nextTransferRequest;
                                lock (this.mLockObject)
                                {
                                    // The wait sits in a loop so that wake-ups with an empty
                                    // queue, such as the pulse from cancelling, are checked again.
                                    // The run ends when mCancelled is set.
                                    while (this.mDeviceFileTransferQueue.Count == 0 && !this.mCancelled)
                                    {
                                        Monitor.Wait(this.mLockObject);
                                    }

                                    if (this.mCancelled)
                                    {
                                        Log.Write("Exiting background worker for " + this.DestinationFilePath);
                                        return;
                                    }

                                    nextTransferRequest = this.mDeviceFileTransferQueue.Dequeue();
                                }

                                switch (nextTransferRequest.Type)
                                {
                                    case FileTypes.LogsDiagnosticsZipped:
                                        // Several log parts may arrive for the request; each
                                        // matching part is added. A part whose TypeIndex is 0 ends
                                        // the wait for device logs.
                                        if (this.mDeviceFilesRequest != null
                                            && string.Equals(this.mDeviceFilesRequest.SerialNumber, nextTransferRequest.SerialNumber)
                                            && this.mDeviceFilesRequest.EndTime == nextTransferRequest.EndTime
                                            && this.mDeviceFilesRequest.StartTime == nextTransferRequest.StartTime)
                                        {
                                            Log.Write(string.Format("Adding transferred log (#{0}) to {1}", nextTransferRequest.TypeIndex, this.DestinationFilePath));
                                            this.ProgressLog = GUIStrings.DeviceLogs + ": " + GUIStrings.Downloading + " (" + nextTransferRequest.FileName + ")";
                                            
                                            StreamSaving.AddZippedStreamToZipFile(
                                                this.DestinationFilePath,
                                                new ServiceStreamGetter(this.mInfo.StreamInterface, nextTransferRequest).TheStream);

                                            if (nextTransferRequest.TypeIndex == 0)
                                            {
                                                logsPending = false;
                                            }
                                        }

                                        break;
                                    // Only the first database reply with a matching serial is
                                    // added, because dbPending is cleared right after.
                                    case FileTypes.DatabaseZipped:
                                        if (dbPending && string.Equals(this.mDeviceDbRequest.SerialNumber, nextTransferRequest.SerialNumber))
                                        {
                                            Log.Write("Adding transferred device database to " + this.DestinationFilePath);
                                            this.ProgressLog = GUIStrings.Device + " " + GUIStrings.Database + ": " + GUIStrings.Downloading + " (" + nextTransferRequest.FileName + ")";

                                            StreamSaving.AddZippedStreamToZipFile(
                                                this.DestinationFilePath,
                                                new ServiceStreamGetter(this.mInfo.StreamInterface, nextTransferRequest).TheStream);

                                            dbPending = false;
                                        }

                                        break;
                                    case FileTypes.FullPathZipped:
                                        if (configPending && string.Equals(this.mDeviceConfigLogRequest.SerialNumber, nextTransferRequest.SerialNumber))
                                        {
                                            Log.Write("Adding transferred device config log to " + this.DestinationFilePath);
                                            this.ProgressLog = GUIStrings.DeviceConfigLog + ": " + GUIStrings.Downloading;

                                            StreamSaving.AddZippedStreamToZipFile(
                                                this.DestinationFilePath,
                                                new ServiceStreamGetter(this.mInfo.StreamInterface, nextTransferRequest).TheStream);

                                            configPending = false;
                                        }

                                        break;
                                    case FileTypes.LogsWinEventZipped:
                                        if (eventLogsPending && string.Equals(this.mDeviceWindowsEventLogRequest.SerialNumber, nextTransferRequest.SerialNumber))
                                        {
                                            // TypeIndex carries the enum value that was set on the
                                            // request, so it is cast back to find which log type
                                            // to remove from the pending list.
                                            var logType = (WindowsEventLogTypes)nextTransferRequest.TypeIndex;

                                            Log.Write("Adding transferred device windows event log to " + this.DestinationFilePath);
                                            this.ProgressLog = $"{GUIStrings.Device} {GUIStrings.WindowsEventLogs}: {GUIStrings.Downloading} ({logType})";

                                            StreamSaving.AddZippedStreamToZipFile(
                                                this.DestinationFilePath,
                                                new ServiceStreamGetter(this.mInfo.StreamInterface, nextTransferRequest).TheStream);

                                            eventLogTypesPending.Remove(logType);

                                            if (eventLogTypesPending.Count == 0)
                                            {
                                                eventLogsPending = false;
                                            }
                                        }

                                        break;
                                    // Replies of any other type, or with no match above, are
                                    // dropped; unmatched replies of known types fall through their
                                    // case without a log line.
                                    default:
                                        Log.Write(Log.Type.Warning, "Ignoring unhandled FileTransferRequest, probably from another admin: " + nextTransferRequest.LogInfo());
                                        break;
                                }
                            }

                            // Reached only after all four pending flags are false.
                            this.Success();
                        }
                        catch (Exception ex)
                        {
                            // don't show errors of a cancelled process
                            if (!this.mCancelled)
                            {
                                throw;
                            }

                            Log.Write($"Error from cancelled process: {ex}");
                        }
                    },
                null);
        }

        /// <summary>
        /// Appends the success line to the progress log and switches to the success view; a null
        /// localized string is replaced with an empty one.
        /// </summary>
        private void Success()
        {
            Log.Write("SUCCESS: " + this.DestinationFilePath);
            this.ProgressLog = GUIStrings.Success ?? "";
            this.SuccessMode();
        }

        #endregion

        #region SuccessControls

        public System.Windows.Input.ICommand SuccessOkCommand { get; }
        
        /// <summary>
        /// Closes the overlay through Finish without the cancel path, so no cancel message is
        /// shown.
        /// </summary>
        private void SuccessOkCommandExecute()
        {
            this.Finish();
        }

        #endregion

        /// <summary>
        /// Finishing the overlay goes through the cancel path, so a worker still waiting is stopped
        /// before the overlay closes.
        /// </summary>
        protected override void FinishCommandExecute()
        {
            this.CancelCommandExecute();
        }

        /// <summary>
        /// The flag is set before the pulse, so a worker that wakes up sees it and returns. The
        /// pulse is sent inside the lock, as Monitor requires.
        /// </summary>
        protected override void CancelCommandExecute()
        {
            this.mCancelled = true;
            this.ProgressLog = GUIStrings.Cancelled ?? "";
            new MessageOverlayVM(GUIStrings.Cancelled ?? "", this.mInfo).Launch();

            lock (this.mLockObject)
            {
                Monitor.Pulse(this.mLockObject);
            }

            this.Finish();
        }

        /// <summary>
        /// Unsubscribes only when the constructor subscribed, then calls the base OnFinished.
        /// </summary>
        private void Finish()
        {
            if (this.mDeviceLocationId.HasValue)
            {
                this.mInfo.EventManager.GetEvent<FileTransferRequestUpdateEvent>().Unsubscribe(this.OnFileTransferComplete);
            }

            this.OnFinished();
        }
    }
}
