/*
 * Backs a searchable inventory list of tools whose visible rows are narrowed by pluggable filters.
 * Filter candidates register or drop predicates through AddFilter and RemoveFilter, keyed by
 * FilterKeys. FilteredView shows only the tools that pass every registered predicate, and
 * ActiveFilterView lists the candidates that are currently active. Both views are created on the
 * UI thread and refreshed there after each change. Picking a tool moves the view's current item to
 * it and opens a SessionToolOverlayVM on the same view, which reads that current item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using ToolControlDatabase;
using ToolControlDatabase.DisplayClasses;
using ToolControlGUI.Shared;
using ToolControlGUI.Tools.Filters;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.Tools
{
    public class ToolSearchVM : AbstractOverlayVM, IToolGridDevice, IFilterManager, IStandardDeviceOverlay
    {
        private CollectionViewSource mFilteredViewSource;
        private CollectionViewSource mActiveFilterViewSource;
        public ICollectionView FilteredView { get; private set; }
        public List<AbstractFilterCandidate> AvailableFilters { get; }
        public ICollectionView ActiveFilterView { get; private set; }
        public ICommand CancelCommand { get; }
        public ICommand ShowAllFiltersToggleCommand { get; }
        public ICommand EditInstanceCommand { get; }
        private bool mShowAvailableFilters;

        public bool ShowAvailableFilters
        {
            get { return mShowAvailableFilters; }
            set
            {
                // An unchanged value raises no notification.
                if (mShowAvailableFilters != value)
                {
                    mShowAvailableFilters = value;
                    OnPropertyChanged(nameof(ShowAvailableFilters));
                }
            }
        }

        /// <summary>
        /// Reads from mToolDisplayCache, which the constructor assigns before any binding can ask
        /// for the header.
        /// </summary>
        public string PrimaryHeader => mToolDisplayCache.PrimaryHeaderGetter();
        public ICommand FinishCommand { get; }
        public ICommand HelpCommand { get; }
        public ICommand QrCommand { get; }
        public ICommand DiagnosticsCommand { get; }
        public ICommand SettingsCommand { get; }
        public WcfEmployee SessionEmployee { get; set; }
        public ICommand AdvanceCommand { get; }
        public string UserInstructions { get; } = GUIStrings.Inventory;

        /// <summary>
        /// Holds one predicate per FilterKeys value; a tool is shown only if every predicate here
        /// returns true.
        /// </summary>
        private readonly Dictionary<FilterKeys, Func<object, bool>> mActiveFilters = new Dictionary<FilterKeys, Func<object, bool>>();

        private readonly ToolDisplayCache mToolDisplayCache;

        public ToolSearchVM(ICollection<ToolDisplay> tools, IDisplayManagerInfo info, FilterInventoryPreActivateModes mode, int? initialEmployeeId, WcfEmployee sessionEmployee) : base(info)
        {
            SessionEmployee = sessionEmployee;
            // The connection is needed only while ToolDisplayCache is built and is disposed right
            // after.
            using (DbConnection connection = DalFactory.GetDbConnection(info.DbConnectionString))
            {
                connection.Open();
                mToolDisplayCache = new ToolDisplayCache(connection, info.UserDefinedFieldCache);
            }

            // CollectionViewSource and its view are WPF dispatcher objects, so they are created on
            // the UI thread.
            ThreadHelper.LaunchOnUIThreadWithExceptionsOnCallingThread(() =>
            {
                mFilteredViewSource = new CollectionViewSource
                {
                    Source = tools
                };

                FilteredView = mFilteredViewSource.View;
                FilteredView.Filter = CombinedFilters;
                // Rows sort by ConditionSort, ties by PrimaryGridData, then by
                // ToolDescriptionString.
                FilteredView.SortDescriptions.Add(new SortDescription(nameof(ToolDisplay.ConditionSort), ListSortDirection.Ascending));
                FilteredView.SortDescriptions.Add(new SortDescription(nameof(ToolDisplay.PrimaryGridData), ListSortDirection.Ascending));
                FilteredView.SortDescriptions.Add(new SortDescription(nameof(ToolDisplay.ToolDescriptionString), ListSortDirection.Ascending));
            });

            // The mode decides which candidate starts active; the general issued filter starts
            // active for IssuedTools only when no initialEmployeeId is given, and the id goes to
            // the employee-specific filter.
            AvailableFilters = new List<AbstractFilterCandidate>
            {
                new ToolDisplayAlertsFilter(this, info, (mode == FilterInventoryPreActivateModes.Alerts)),
                new ToolDisplayIssuedFilter(this, info, (mode == FilterInventoryPreActivateModes.IssuedTools) && (initialEmployeeId == null)),
                new ToolDisplayIssuedEmployeeFilter(this, Info, initialEmployeeId),
                new ToolDisplayManagedOutOfBoxFilter(this, info, (mode == FilterInventoryPreActivateModes.ManagedOutOfBox)),
                new ToolDisplayStatusFilter(this, Info, null,(mode == FilterInventoryPreActivateModes.NeedsVerifyOrConfirm), mode == FilterInventoryPreActivateModes.ShowAllToolStatuses)
            };


            // ActiveFilterView is assigned only after every candidate exists, so an AddFilter call
            // made earlier finds it null and skips that refresh.
            ThreadHelper.LaunchOnUIThreadWithExceptionsOnCallingThread(() =>
            {
                mActiveFilterViewSource = new CollectionViewSource
                {
                    Source = AvailableFilters
                };

                ActiveFilterView = mActiveFilterViewSource.View;
                ActiveFilterView.Filter = ActiveViewFilter;
            });

            CancelCommand = new AdvancedCommand(Info.ErrorHandlerFactory, ConditionLocations.ToolSearchVM_CancelCommand, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = x => true,
                ExecuteDelegate = x => CancelCommandExecute()
            };
            ShowAllFiltersToggleCommand = new AdvancedCommand(Info.ErrorHandlerFactory, ConditionLocations.ToolSearchVM_ShowAllFiltersToggleCommand, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = x => true,
                ExecuteDelegate = x => ShowAllFiltersToggleCommandExecute()
            };
            EditInstanceCommand = new AdvancedCommand(Info.ErrorHandlerFactory, ConditionLocations.ToolSearchVM_EditInstanceCommand, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = x => true,
                ExecuteDelegate = EditInstanceCommandExecute
            };

            // Enablement comes from the virtual EditInstanceStatusCommandCanExecute, which is
            // false here, so only a derived class can turn this command on.
            EditInstanceStatusCommand= new AdvancedCommand(Info.ErrorHandlerFactory, 
                ConditionLocations.ToolSearchVM_EditInstanceStatusCommand, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = x => EditInstanceStatusCommandCanExecute,
                ExecuteDelegate = EditInstanceStatusCommandExecute
            };

            // CanExecute is always false, so controls bound to this command stay disabled.
            FinishCommand = new AdvancedCommand(Info.ErrorHandlerFactory, ConditionLocations.ToolSearchVM_FinishCommand, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = x => false,
                ExecuteDelegate = x => CancelCommandExecute()
            };
            // The remaining commands are fixed as disabled, with empty actions.
            QrCommand = new AdvancedCommand(Info.ErrorHandlerFactory, ConditionLocations.ToolSearchVM_QrCommand, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = x => false,
                ExecuteDelegate = x => { }
            };
            HelpCommand = new AdvancedCommand(Info.ErrorHandlerFactory, ConditionLocations.ToolSearchVM_HelpCommand, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = x => false,
                ExecuteDelegate = x => { }
            };
            DiagnosticsCommand = new AdvancedCommand(Info.ErrorHandlerFactory, ConditionLocations.ToolSearchVM_DiagnosticsCommand, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = x => false,
                ExecuteDelegate = x => { }
            };
            SettingsCommand = new AdvancedCommand(Info.ErrorHandlerFactory, ConditionLocations.ToolSearchVM_SettingsCommand, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = x => false,
                ExecuteDelegate = x => { }
            };
            AdvanceCommand = new AdvancedCommand(Info.ErrorHandlerFactory, ConditionLocations.ToolSearchVM_AdvanceCommand, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = x => false,
                ExecuteDelegate = x => { }
            };


            // Refreshes once construction is complete so the rows reflect the predicates
            // registered by then.
            BaseThreadHelper.RefreshOnUIThread(FilteredView);
        }

        private bool CombinedFilters(object item)
        {
            // All over an empty dictionary is true, so with no active filter every tool is shown.
            return mActiveFilters.All(af => af.Value(item));
        }

        public void AddFilter(FilterKeys key, Func<object, bool> filter)
        {
            // Removing first lets a second registration under the same key replace the old
            // predicate instead of throwing on a duplicate key.
            mActiveFilters.Remove(key);
            mActiveFilters.Add(key, filter);

            // Both views are refreshed: the tool list for the new predicate set, and the filter
            // list so ActiveViewFilter re-reads each candidate's IsActive.
            BaseThreadHelper.RefreshOnUIThread(FilteredView);
            if (ActiveFilterView != null)
            {
                BaseThreadHelper.RefreshOnUIThread(ActiveFilterView);
            }
        }

        public void RemoveFilter(FilterKeys key)
        {
            // Removing a key that is not present changes nothing, but both views are still
            // refreshed.
            mActiveFilters.Remove(key);

            BaseThreadHelper.RefreshOnUIThread(FilteredView);
            if (ActiveFilterView != null)
            {
                BaseThreadHelper.RefreshOnUIThread(ActiveFilterView);
            }
        }

        private void EditInstanceCommandExecute(object selectedItem)
        {
            // Anything other than a ToolDisplay is ignored.
            if (selectedItem is ToolDisplay)
            {
                // The current item must move first, because the overlay opened next takes its tool
                // from FilteredView.CurrentItem.
                ThreadHelper.MoveCurrentToOnUIThread(FilteredView, selectedItem);
                LaunchEditInstanceOverlay();
            }
        }

        protected virtual void LaunchEditInstanceOverlay()
        {
            // The overlay shares FilteredView, so it navigates through the same filtered and
            // sorted rows; statusEditOnly is false.
            new SessionToolOverlayVM(Info, SessionEmployee, FilteredView, false).Launch();
        }

        public ICommand EditInstanceStatusCommand { get; }

        protected virtual bool EditInstanceStatusCommandCanExecute => false;

        /// <summary>
        /// Does nothing here; a derived class supplies the action.
        /// </summary>
        protected virtual void EditInstanceStatusCommandExecute(object selectedItem)
        {
        }

        private void CancelCommandExecute()
        {
            OnFinished();
        }

        private void ShowAllFiltersToggleCommandExecute()
        {
            ShowAvailableFilters = !ShowAvailableFilters;
        }

        private bool ActiveViewFilter(object item)
        {
            // Items that are not filter candidates are kept out of the active list.
            return (item as AbstractFilterCandidate)?.IsActive ?? false;
        }
    }
}
