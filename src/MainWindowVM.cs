/*
 * Drives the program from start-up to the main screen. Start syncs the local database and then
 * launches the login overlay. Its callback either exits or loads the employee, the location, the
 * groups and the devices, and then creates the tool list. Setting that tool list is what switches
 * the view to the main screen. The overlay stack in the shared display info feeds TopOverlay and
 * HasOverlay. The three commands read the current selection and tool list when they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;
using ToolControlDatabase;
using ToolControlDatabase.Getters;
using ToolControlGUI.Diagnostics;
using ToolControlGUI.Employees.EmployeeAccess;
using ToolControlGUI.Employees.Groups;
using ToolControlGUI.ServiceInterface;
using ToolControlGUI.Shared;
using ToolControlGUI.Tools;
using ToolControlOperations;
using ToolControlSystem.Enums;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;

namespace ToolControlGUI
{
    /// <summary>
    /// The main window: synchronises with the service, logs in, then shows the tool list and the top overlay.
    /// </summary>
    public class MainWindowVM : NotifyPropertyChangedBase
    {
        private readonly DisplayManagerInfo mInfo;
        private readonly int mLocationId;
        /// <summary>
        /// Invoked only when login returns no user name.
        /// </summary>
        private readonly Action mExit;
        private string mStatusText;
        /// <summary>
        /// Stays null until login completes, so IsMainScreenShown is false while syncing and
        /// logging in.
        /// </summary>
        private ToolDisplayListVM mToolList;

        /// <param name="locationId">The location this program works at.</param>
        /// <param name="exit">Ends the program (login cancelled).</param>
        public MainWindowVM(DisplayManagerInfo info, int locationId, Action exit)
        {
            mInfo = info;
            mLocationId = locationId;
            mExit = exit;
            // Overlays are pushed and popped elsewhere, so this handler is the only thing that
            // tells the view that the top overlay changed.
            info.Overlays.CollectionChanged += (s, e) =>
            {
                OnPropertyChanged(nameof(TopOverlay));
                OnPropertyChanged(nameof(HasOverlay));
            };

            // A null SelectedDevice passes a null location id, which the diagnostics overlay takes
            // as this program's own logs.
            DiagnosticsCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.None)
            {
                ExecuteDelegate = x => new DiagnosticsOverlayVM(info, SelectedDevice?.InventoryLocationId).Launch()
            };
            // CanExecute is re-queried by WPF, so the button is disabled until the tool view has a
            // current item.
            EditToolCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.Tools_Edit)
            {
                CanExecuteDelegate = x => ToolList?.ToolsView.CurrentItem != null,
                ExecuteDelegate = x => new CommitToolOverlayVM(info, info.CurrentEmployee, ToolList.ToolsView).Launch()
            };
            GroupNotificationsCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.GroupNotifications)
            {
                CanExecuteDelegate = x => SelectedGroup != null,
                ExecuteDelegate = x => new GroupNotificationsVM(info) { SelectedId = SelectedGroup.Id }.Launch()
            };
        }

        /// <summary>
        /// The last overlay added is the one on top, and it is null when the stack is empty.
        /// </summary>
        public AbstractOverlayVM TopOverlay => mInfo.Overlays.LastOrDefault();
        public bool HasOverlay => mInfo.Overlays.Count > 0;
        public ICommand DiagnosticsCommand { get; }
        public ICommand EditToolCommand { get; }
        public ICommand GroupNotificationsCommand { get; }
        /// <summary>
        /// The groups to pick from for Group notifications.
        /// </summary>
        public List<WcfGroup> Groups { get; private set; }
        public WcfGroup SelectedGroup { get; set; }
        /// <summary>
        /// The devices to pick from for Diagnostics; none picked means this program's own logs.
        /// </summary>
        public List<WcfDevice> Devices { get; private set; }
        public WcfDevice SelectedDevice { get; set; }
        public bool IsMainScreenShown => mToolList != null;

        public string StatusText
        {
            get { return mStatusText; }
            set
            {
                mStatusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        public ToolDisplayListVM ToolList
        {
            get { return mToolList; }
            private set
            {
                mToolList = value;
                OnPropertyChanged(nameof(ToolList));
                OnPropertyChanged(nameof(IsMainScreenShown));
            }
        }

        /// <summary>
        /// Synchronises the local database with the service in the background, then asks for a login.
        /// </summary>
        public Task Start()
        {
            return ThreadHelper.BackgroundTaskWithDisplayHandler(ConditionLocations.ConfigureDisplayManagerComponents, mInfo, () =>
            {
                var syncer = new DbSyncer(mInfo);
                // The status text updates with each step the syncer reports, so the start screen
                // shows progress.
                syncer.StatusUpdated += status => StatusText = status;
                using (var connection = DalFactory.GetDbConnection(mInfo.DbConnectionString))
                {
                    connection.Open();
                    syncer.SyncWithService(mInfo.StreamInterface, connection);
                }
                // Reached only if the sync did not throw. Otherwise the display handler reports
                // the error, and login is never offered.
                StatusText = GUIStrings.Synchronization + ": " + GUIStrings.Complete;
                new LoginOverlayVM(mInfo, OnLoggedIn).Launch();
            }, null);
        }

        private void OnLoggedIn(string userName)
        {
            // A null user name means the login overlay was cancelled.
            if (userName == null)
            {
                mExit();
                return;
            }

            ExceptionHelper.ExceptionDisplayHandler(ConditionLocations.ConfigureDisplayManagerComponents, mInfo, () =>
            {
                using (var connection = DalFactory.GetDbConnection(mInfo.DbConnectionString))
                {
                    connection.Open();
                    // the service accepts a user name with or without its domain
                    Authenticator.GetCurrentWindowsUserNameAndDomain(userName, out var accountName, out _);
                    // The lookup ignores case. Only the account-name output is used, and the
                    // domain output is discarded. With no matching row, CurrentEmployee is null.
                    mInfo.CurrentEmployee = new TableGetter<WcfEmployee>(connection, "Employees").Select("UserName = $p0 COLLATE NOCASE", accountName).FirstOrDefault();
                    mInfo.CurrentLocation = new WcfLocationGetter(connection).GetByPrimaryKey(mLocationId);
                    // A null filter selects every row of the table.
                    Groups = new TableGetter<WcfGroup>(connection, "Groups").Select(null);
                    Devices = new TableGetter<WcfDevice>(connection, "Devices").Select(null);
                }
                // Groups and Devices have plain setters, so their bindings are refreshed here,
                // after the connection is closed.
                OnPropertyChanged(nameof(Groups));
                OnPropertyChanged(nameof(Devices));
                Log.Write($"Logged in: {userName}");
                // Setting ToolList raises IsMainScreenShown, so it is done on the UI thread. If
                // any earlier step throws, the error is shown, ToolList stays null and the main
                // screen never appears.
                BaseThreadHelper.RunOnUIThread(() => ToolList = new ToolDisplayListVM(mInfo, mInfo.CurrentEmployee, mInfo.CurrentLocation.Id));
            });
        }
    }
}
