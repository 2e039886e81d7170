/*
 * Keeps a list of tool displays for one location: it loads them from the database, then filters
 * and counts them either for the logged-in employee or for all users. BuildToolsList opens a
 * connection, rebuilds the shared ToolDisplayCache and fills Tools. Later ToolUpdateEvent messages
 * reload only the changed tool ids, using that same cache, and then call Refresh.
 * RefreshSpecialHandler recomputes the two ToolListStats objects. ShowCurrentUser decides both
 * which stats count as current and which tools ToolsViewFilter lets through. Tool updates can be
 * paused: ids that arrive meanwhile are queued under a lock and replayed, deduplicated, on a
 * background task once the pause ends.
 */
using Common;
using Microsoft.Practices.Composite.Presentation.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using ToolControlDatabase;
using ToolControlDatabase.DisplayClasses;
using ToolControlDatabase.Getters;
using ToolControlGUI.Shared;
using ToolControlGUI.Tools.Filters;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.Tools
{
    public abstract class AbstractToolDisplayListVM : AbstractToolListVM<ToolDisplay>
    {
        private int mNumManagedOutTools;
        private bool mShowCurrentUser;
        private bool mIsEmployeeLoggedIn;
        protected int mAlternativeNeedsConfirmCount;
        /// <summary>
        /// Set when service parameters or status types change after the cache was built, and
        /// cleared only when BuildToolsList rebuilds mToolDisplayCache.
        /// </summary>
        protected bool mDisplayCacheInvalid = false;

        /// <summary>
        /// Built by BuildToolsList and reused by OnToolUpdateEvent for every per-tool reload, so
        /// updated tools use the titles and formats captured at build time until the next rebuild.
        /// </summary>
        protected ToolDisplayCache mToolDisplayCache;

        public WcfEmployee Employee { get; protected set; }

        public ICommand ToggleCurrentUserAllUsersCommand { get; }

        public ICommand ShowInventoryCommand { get; }

        /// <summary>
        /// Mirrors AllUsersStats.NumManagedOut, copied at the end of RefreshSpecialHandler; the
        /// equality check keeps repeated refreshes from raising notices.
        /// </summary>
        public int NumManagedOutTools
        {
            get => mNumManagedOutTools;
            set
            {
                if (mNumManagedOutTools != value)
                {
                    mNumManagedOutTools = value;
                    OnPropertyChanged(nameof(NumManagedOutTools));
                }
            }
        }

        /// <summary>
        /// With ShowCurrentUser true this returns CurrentUserStats and AltSelectedStats returns
        /// AllUsersStats; false swaps them, so the two always name different objects.
        /// </summary>
        public ToolListStats CurrentSelectedStats
        {
            get
            {
                if (ShowCurrentUser)
                {
                    return CurrentUserStats;
                }

                return AllUsersStats;
            }
        }

        public ToolListStats AltSelectedStats
        {
            get
            {
                if (ShowCurrentUser)
                {
                    return AllUsersStats;
                }

                return CurrentUserStats;
            }
        }

        /// <summary>
        /// Besides its own notice, the setter announces CurrentSelectedStats and AltSelectedStats
        /// because both getters depend on this flag.
        /// </summary>
        public virtual bool ShowCurrentUser
        {
            get => mShowCurrentUser;
            set
            {
                if (value != mShowCurrentUser)
                {
                    mShowCurrentUser = value;
                    OnPropertyChanged(nameof(ShowCurrentUser));
                    OnPropertyChanged(nameof(CurrentSelectedStats));
                    OnPropertyChanged(nameof(AltSelectedStats));
                }
            }
        }

        /// <summary>
        /// The emoji prefix and localized text are rebuilt in OnCultureUpdated, so a language
        /// change renames both headers.
        /// </summary>
        public ToolListStats CurrentUserStats { get; } = new ToolListStats("👤" + GUIStrings.MeShort);

        public ToolListStats AllUsersStats { get; } = new ToolListStats("👥" + GUIStrings.AllUsersShort);

        /// <summary>
        /// The getter reads mInfo directly, while the setter stores into mIsEmployeeLoggedIn and
        /// raises a notice; RefreshSpecialHandler assigns it on every refresh to push the current
        /// login state to bindings.
        /// </summary>
        public bool IsEmployeeLoggedIn
        {
            get => mInfo.IsEmployeeLoggedIn;

            set
            {
                if (mIsEmployeeLoggedIn != value)
                {
                    mIsEmployeeLoggedIn = value;
                    OnPropertyChanged(nameof(IsEmployeeLoggedIn));
                }
            }
        }

        /// <summary>
        /// Employee supplies the id used by the current-user filter and counts. Both commands can
        /// always execute; ShowInventoryCommand casts its parameter to
        /// FilterInventoryPreActivateModes, so it must be bound with a value of that enum.
        /// </summary>
        protected AbstractToolDisplayListVM(IDisplayManagerInfo info, WcfEmployee filteredEmployee, int filteredLocationId, bool supportsEditInstance = false) : base(info, filteredLocationId, supportsEditInstance)
        {
            Employee = filteredEmployee;

            ToggleCurrentUserAllUsersCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.AbstractToolDisplayListVM_ToggleCurrentUserAllUsersCommand, HandlerType.DisplayOverlay_Background, true)
            {
                CanExecuteDelegate = (x) => true,
                ExecuteDelegate = (x) => ToggleCurrentUserAllUsersCommandExecute(),
            };

            ShowInventoryCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.AbstractToolDisplayListVM_ShowInventoryCommand, HandlerType.DisplayOverlay_Background, false)
            {
                CanExecuteDelegate = (x) => true,
                ExecuteDelegate = (x) => ShowInventoryCommandExecute((FilterInventoryPreActivateModes)x),
            };

            // All four handlers run on a background thread with the keep-alive flag set, so the
            // event bus holds strong references to this object until Dispose unsubscribes them.
            mInfo.EventManager.GetEvent<ToolUpdateEvent>().Subscribe(OnToolUpdateEvent, ThreadOption.BackgroundThread, true);
            mInfo.EventManager.GetEvent<CultureChangedEvent>().Subscribe(OnCultureUpdated, ThreadOption.BackgroundThread, true);
            mInfo.EventManager.GetEvent<StatusTypeUpdateEvent>().Subscribe(OnStatusTypeUpdatedEvent, ThreadOption.BackgroundThread, true);
            mInfo.EventManager.GetEvent<ServiceParametersUpdateEvent>().Subscribe(OnServiceParametersUpdatedEvent, ThreadOption.BackgroundThread, true);
        }

        /// <summary>
        /// The ConditionSort ascending sort is added on the UI thread before the base call, so it
        /// comes ahead of any sorts the base class adds.
        /// </summary>
        protected override void ToolsViewAddSorts()
        {
            new Action(() =>
            {
                ToolsView.SortDescriptions.Add(new SortDescription(nameof(AbstractToolDisplay.ConditionSort), ListSortDirection.Ascending));               
            }).LaunchOnUIThreadWithExceptionsOnCallingThread();
            
            base.ToolsViewAddSorts();
        }

        /// <summary>
        /// Marks the cache stale only when one of the four cached title or format strings differs
        /// from the new parameters; string.Equals treats two nulls as equal.
        /// </summary>
        private void OnServiceParametersUpdatedEvent(WcfServiceParameters newParams)
        {
            if (!string.Equals(newParams.UserDefinedFieldTitleTool01, mToolDisplayCache.UserDefinedFieldTitle01) ||
                !string.Equals(newParams.UserDefinedFieldTitleTool02, mToolDisplayCache.UserDefinedFieldTitle02) ||
                !string.Equals(newParams.ToolDisplayFormattingPrimary, mToolDisplayCache.PrimaryStringFormat) ||
                !string.Equals(newParams.ToolDisplayFormattingDetails, mToolDisplayCache.DetailsStringFormat))
            {
                mDisplayCacheInvalid = true;
            }
        }


        /// <summary>
        /// Any status type change invalidates the cache, whatever the id.
        /// </summary>
        private void OnStatusTypeUpdatedEvent(int statusTypeId)
        {
            mDisplayCacheInvalid = true;
        }

        /// <summary>
        /// Only the two stats names change here; the localized strings are read again at the time
        /// of the event.
        /// </summary>
        private void OnCultureUpdated(Languages language)
        {
            CurrentUserStats.DisplayName = "👤" + GUIStrings.MeShort;
            AllUsersStats.DisplayName = "👥" + GUIStrings.AllUsersShort;
        }

        /// <summary>
        /// Null until BuildToolsList has created the cache, or when the cache has no header getter.
        /// </summary>
        public override string PrimaryHeader => mToolDisplayCache?.PrimaryHeaderGetter?.Invoke();

        /// <summary>
        /// Called for the ShowDeviceStatus mode; empty here, so that mode does nothing unless a
        /// subclass overrides it.
        /// </summary>
        protected virtual void LaunchDeviceStatus()
        {

        }

        /// <summary>
        /// NeedsVerifyOrConfirm starts the on-demand confirm only when an employee is logged in.
        /// With nobody logged in it fails the next two tests and reaches LaunchToolSearchVM like
        /// any other mode. IssuedConsumables deliberately does nothing here.
        /// </summary>
        protected void ShowInventoryCommandExecute(FilterInventoryPreActivateModes mode)
        {
            Log.Write($"User input, mode: {mode}");

            if (mode == FilterInventoryPreActivateModes.NeedsVerifyOrConfirm && mInfo.IsEmployeeLoggedIn)
            {
                HandleOnDemandConfirmVerificationRequest();
            }
            else if (mode == FilterInventoryPreActivateModes.IssuedConsumables)
            {
                //Handled in ToolDisplayUserLoggedIn
            }
            else if (mode == FilterInventoryPreActivateModes.ShowDeviceStatus)
            {
                LaunchDeviceStatus();
            }
            else
            {
                LaunchToolSearchVM(mode);
            }


        }

        /// <summary>
        /// Called only for NeedsVerifyOrConfirm while an employee is logged in.
        /// </summary>
        protected abstract void HandleOnDemandConfirmVerificationRequest();

        protected virtual void LaunchToolSearchVM(FilterInventoryPreActivateModes mode)
        {
            // Passes Employee.Id as the employee filter only when the current-user view is on and
            // the mode allows it; otherwise null is passed. The shared Tools collection is handed
            // over too.
            new ToolSearchVM(Tools, mInfo, mode, ShowCurrentUser && mode.IsCurrentUserFilterable() ? (int?)Employee.Id : null, Employee).Launch();
        }

        protected virtual void LaunchConfirmVerifyWizard()
        {

        }


        /// <summary>
        /// Base disposal runs first, then the four handlers subscribed in the constructor are
        /// removed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            mInfo.EventManager.GetEvent<ToolUpdateEvent>().Unsubscribe(OnToolUpdateEvent);
            mInfo.EventManager.GetEvent<CultureChangedEvent>().Unsubscribe(OnCultureUpdated);
            mInfo.EventManager.GetEvent<StatusTypeUpdateEvent>().Unsubscribe(OnStatusTypeUpdatedEvent);
            mInfo.EventManager.GetEvent<ServiceParametersUpdateEvent>().Unsubscribe(OnServiceParametersUpdatedEvent);
        }

        /// <summary>
        /// Load all the tools from the database and convert them into a form for the GUI to display.
        /// </summary>
        protected override void BuildToolsList(int filteredLocationId)
        {
            // The connection stays open only while the cache is rebuilt and the tools are read;
            // Tools is replaced after it closes. PrimaryHeader is announced again because it reads
            // the new cache.
            ExceptionHelper.ExceptionDisplayHandler(ConditionLocations.AbstractToolDisplayListVM_BuildToolsList, mInfo, () =>
            {
                List<ToolDisplay> tools;
                using (DbConnection connection = DalFactory.GetDbConnection(mInfo.DbConnectionString))
                {
                    connection.Open();
                    mToolDisplayCache = new ToolDisplayCache(connection, mInfo.UserDefinedFieldCache);
                    // The fresh cache reflects current parameters and status types, so the stale
                    // flag is reset.
                    mDisplayCacheInvalid = false;
                    OnPropertyChanged(nameof(PrimaryHeader));

                    var getter = new ToolDisplayGetter(connection, mToolDisplayCache, mInfo.UserDefinedFieldCache);
                    tools = getter.FilterByLocationId(filteredLocationId, showDetailedInformation: false);
                }
                Tools.ClearAndAddRange(tools);
            });
        }

        protected override bool ToolsViewFilter(object item)
        {
            var tool = (AbstractToolDisplay)item;

            // The current-user view keeps only tools issued to Employee. The all-users view keeps
            // any tool that is issued or status-alerted, so tools that are neither are hidden
            // there.
            if (ShowCurrentUser)
            {
                return tool.IsIssuedForEmployee(Employee.Id);
            }
            else
            {
                return tool.IsIssued || tool.IsStatusAlerted;
            }
        }

        /// <summary>
        /// Current-user counts are recomputed only while someone is logged in; otherwise they keep
        /// their last values. All-user counts are always recomputed. For example, three tools
        /// issued to the employee (one returnable, one consumable, one managed out of box) give
        /// NumIssued 1, NumIssuedConsumable 1 and NumManagedOut 1, and IsAllGood is false.
        /// </summary>
        protected override void RefreshSpecialHandler(bool refreshWasPerformedByUser)
        {
            IsEmployeeLoggedIn = mInfo.IsEmployeeLoggedIn;

            if (mInfo.IsEmployeeLoggedIn)
            {
                var issuedForCurrentUser = Tools.Where(t => t.IsIssuedForEmployee(Employee.Id)).ToList();

                CurrentUserStats.NumIssued = issuedForCurrentUser.Count(t => t.IsIssuedReturnable && !t.IsManagedOutOfBox);
                CurrentUserStats.NumIssuedConsumable = issuedForCurrentUser.Count(t => t.IsIssuedNonReturnable && !t.IsManagedOutOfBox);
                CurrentUserStats.NumManagedOut = issuedForCurrentUser.Count(t => t.IsManagedOutOfBox);

                CurrentUserStats.NumAlerts = issuedForCurrentUser.Count(t => t.IsStatusAlerted && !t.IsManagedOutOfBox);
                // Counts tools with at least one active status, including tools that are managed
                // out of box, unlike the alert count.
                CurrentUserStats.NumStatuses = issuedForCurrentUser.Count(t => t.ToolStatusesCollection.Count(ts => ts.IsActive) > 0);

                CurrentUserStats.NumNeedsVerify = VerifyCountGet(Employee?.Id);
                // IsAllGood ignores NumManagedOut and NumStatuses; DeviceHasAlerts is not computed
                // here and is read as it stands.
                CurrentUserStats.IsAllGood = !CurrentUserStats.DeviceHasAlerts &&
                    CurrentUserStats.NumIssued == 0 && CurrentUserStats.NumIssuedConsumable == 0 && CurrentUserStats.NumAlerts == 0 && 
                    CurrentUserStats.NumNeedsVerify == 0;
            }

            AllUsersStats.NumNeedsVerify = VerifyCountGet();
            AllUsersStats.NumIssued = Tools.Count(t => t.IsIssuedReturnable && !t.IsManagedOutOfBox);
            AllUsersStats.NumIssuedConsumable = Tools.Count(t => t.IsIssuedNonReturnable && !t.IsManagedOutOfBox);
            // The all-users managed-out count also requires IsIssued, while the current-user list
            // is already limited to tools issued to the employee.
            AllUsersStats.NumManagedOut = Tools.Count(t => t.IsIssued && t.IsManagedOutOfBox);
            AllUsersStats.NumAlerts = Tools.Count(t => t.IsStatusAlerted && !t.IsManagedOutOfBox);
            AllUsersStats.NumStatuses = Tools.Count(t => t.ToolStatusesCollection.Count(ts => ts.IsActive) > 0);
            AllUsersStats.IsAllGood = !AllUsersStats.DeviceHasAlerts &&
                AllUsersStats.NumIssued == 0 && AllUsersStats.NumIssuedConsumable == 0 && AllUsersStats.NumAlerts == 0 && 
                AllUsersStats.NumNeedsVerify == 0;

            NumManagedOutTools = AllUsersStats.NumManagedOut;
        }

        /// <summary>
        /// By default the count is the number of candidates; a null id is passed straight through,
        /// as the AllUsersStats refresh does.
        /// </summary>
        protected virtual int VerifyCountGet(int? employeeId = null) 
            => VerificationOnDemandCandidates(employeeId).Count();

        /// <summary>
        /// Null in the all-users view, otherwise Employee.Id.
        /// </summary>
        protected int? GetShownEmployeeId()
        {
            if (!ShowCurrentUser)
            {
                return null;
            }
            return Employee.Id;
        }

        protected IEnumerable<ToolDisplay> VerificationOnDemandCandidates()
            => VerificationOnDemandCandidates(GetShownEmployeeId());

        /// <summary>
        /// RefreshSpecialHandler passes null for AllUsersStats and the employee id for
        /// CurrentUserStats.
        /// </summary>
        protected abstract IEnumerable<ToolDisplay> VerificationOnDemandCandidates(int? employeeId);


        private void ToggleCurrentUserAllUsersCommandExecute()
        {
            // Flips the view, then refreshes ToolsView on the UI thread so its filter, which reads
            // ShowCurrentUser, is applied again.
            ShowCurrentUser = !ShowCurrentUser;
            BaseThreadHelper.RefreshOnUIThread(ToolsView);
        }

        /// <summary>
        /// Guards mToolUpdatePaused and mToolUpdatesPending together. It is separate from
        /// CollectionLock and is released before any database work.
        /// </summary>
        private readonly object mToolUpdatePauseLockObject = new object();
        private readonly List<int> mToolUpdatesPending = new List<int>();
        private bool mToolUpdatePaused;

        /// <summary>
        /// Starts or stops pending tool updates
        /// </summary>
        /// <param name="isPaused"></param>
        public void UpdateToolUpdatePause(bool isPaused)
        {
            // Acts only on a real change of state. On unpause, queued ids are replayed once each
            // (queued 5, 7, 5 becomes 5, 7) on Task.Run, so the caller does not wait for the
            // reload. The queue is copied and cleared under the lock, so new arrivals start a
            // fresh queue.
            lock (mToolUpdatePauseLockObject)
            {
                if (mToolUpdatePaused != isPaused)
                {
                    mToolUpdatePaused = isPaused;

                    if (!isPaused && mToolUpdatesPending.Count > 0)
                    {
                        var pendingUpdates = mToolUpdatesPending.Distinct().ToList();
                        mToolUpdatesPending.Clear();
                        Task.Run(() => OnToolUpdateEvent(pendingUpdates));
                    }
                }
            }
        }

        protected void OnToolUpdateEvent(List<int> updates)
        {
            // Updates from the event bus are always treated as not manually forced.
            OnToolUpdateEvent(updates, updateWasManuallyForced: false);
        }

        protected void OnToolUpdateEvent(List<int> updates, bool updateWasManuallyForced)
        {
            // While paused, ids are only queued and the method returns. The pause lock is released
            // before CollectionLock is taken, so this method never holds both at once.
            lock (mToolUpdatePauseLockObject)
            {
                if (mToolUpdatePaused)
                {
                    mToolUpdatesPending.AddRange(updates);
                    return;
                }
            }

            // Under CollectionLock, each id is looked up in Tools and reloaded for the current
            // location with the shared cache. deferListRefresh is true for every tool, and one
            // Refresh follows the whole batch.
            lock (CollectionLock)
            {
                using (DbConnection connection = DalFactory.GetDbConnection(mInfo.DbConnectionString))
                {
                    connection.Open();

                    var toolDisplayGetter = new ToolDisplayGetter(connection, mToolDisplayCache, mInfo.UserDefinedFieldCache);

                    foreach (var toolId in updates)
                    {
                        var oldTool = Tools.FirstOrDefault(t => t.Id == toolId);
                        var newTool = toolDisplayGetter.GetByToolIdAndLocationId(toolLocationId: toolId, locationId: mInfo.CurrentLocation.Id, showDetailedInformation: false);

                        ToolUpdateHandler(oldTool, newTool, deferListRefresh: true, updateWasManuallyForced);
                    }
                }

                Refresh(refreshWasPerformedByUser: false);
            }
        }

        /// <summary>
        /// If both tools exist, the old one is removed and disposed and the new one added. If only
        /// the old exists, it is also marked deactivated and its changed callbacks run before
        /// disposal, so listeners see the deactivation. If only the new exists, it is added; if
        /// both are null, nothing happens.
        /// </summary>
        protected virtual void ToolUpdateHandler(ToolDisplay oldTool, ToolDisplay newTool, bool deferListRefresh, bool updateWasManuallyForced)
        {
            if (oldTool != null)
            {
                Tools.Remove(oldTool);

                if (newTool == null)
                {
                    oldTool.ToolInfo.Deactivated = true;
                    oldTool.ExecuteChangedCallbacks();
                }

                oldTool.Dispose();
            }

            if (newTool != null)
            {
                Tools.Add(newTool);
                AddToolCallbacksWithRefresh(newTool, deferListRefresh);
            }
        }

        /// <summary>
        /// Empty in this class; subclasses may attach callbacks to a newly added tool.
        /// OnToolUpdateEvent passes true and calls Refresh after its batch.
        /// </summary>
        protected virtual void AddToolCallbacksWithRefresh(ToolDisplay tool, bool deferListRefresh)
        {

        }
    }
}
