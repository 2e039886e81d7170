/*
 * Base for view models that filter a data grid by per-column text, keeping the filter state in a
 * DataGridColumnFilterHelper and exposing it to the view through commands. The constructor
 * subscribes OnFilterRefresh and then UpdateIsFiltered to the helper's refresh event, so a
 * subclass reapplies its filter before ColumnFilterActive is resynchronised from the helper's
 * IsFiltered flag. Subclasses apply filtering through FilterPredicate or RowFilter, and call
 * ClearInactiveFilterColumns when the set of grid columns changes. Dispose detaches both handlers
 * before disposing the helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Shared
{
    public abstract class AbstractFilteredDataGridColumns : Common.NotifyPropertyChangedBase
    {
        protected AbstractFilteredDataGridColumns(IDisplayManagerInfo info)
        {
            mInfo = info;

            mFilterHelper = new DataGridColumnFilterHelper();

            mFilterHelper.RefreshFilterEvent += OnFilterRefresh;
            mFilterHelper.RefreshFilterEvent += UpdateIsFiltered;

            // The command parameter must be an object[] whose first two items are strings and
            // whose third is an Action; any other shape throws a cast exception inside the
            // command.
            FilterTextChangeCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.FilterTextBoxChanged, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = (x) =>
                {
                    return true;
                },
                ExecuteDelegate = (x) =>
                {
                    FilterTextChangeCommandExecute((object[])x);
                }
            };

            HeaderExpandedCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.ExpandColumn, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = (x) =>
                {
                    return true;
                },
                ExecuteDelegate = (x) =>
                {
                    HeaderExpandedCommandExecute(x);
                }
            };

            HeaderCollapsedCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.CollapseColumn, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = (x) =>
                {
                    return true;
                },
                ExecuteDelegate = (x) =>
                {
                    HeaderCollapsedCommandExecute(x);
                }
            };

            // Enabled only while ColumnFilterActive is true, so the clear-all button tracks the
            // flag refreshed from the helper.
            ClearAllColumnFiltersCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.DisableColumnFilters, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = (x) =>
                {
                    return ColumnFilterActive;
                },
                ExecuteDelegate = (x) =>
                {
                    ClearDataGridColumnFilters();
                }
            };

            // Expects an object[] of a column name and an Action; items of the wrong type arrive
            // in the helper as null instead of throwing.
            UpdateClearActionCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.UpdateClearAction, HandlerType.DisplayOverlay_Background)
            {
                CanExecuteDelegate = (x) =>
                {
                    return true;
                },
                ExecuteDelegate = (x) =>
                {
                    UpdateClearActionCommandExecute((object[])x);
                }
            };
        }

        /// <summary>
        /// Safe to call more than once only as far as the helper's own Dispose allows; the handlers
        /// are removed first so no refresh reaches this object during teardown.
        /// </summary>
        public virtual void Dispose()
        {
            if (mFilterHelper != null)
            {
                mFilterHelper.RefreshFilterEvent -= UpdateIsFiltered;
                mFilterHelper.RefreshFilterEvent -= OnFilterRefresh;
                mFilterHelper.Dispose();
            }
        }

        /// <summary>
        /// Called on each helper refresh, before ColumnFilterActive is updated.
        /// </summary>
        protected abstract void OnFilterRefresh();

        protected Predicate<object> FilterPredicate => mFilterHelper.ApplyFilterDelegate;
        protected string RowFilter => mFilterHelper.GetRowFilterString();

        private readonly DataGridColumnFilterHelper mFilterHelper;

        private bool mColumnFilterActive = false;

        protected IDisplayManagerInfo mInfo;

        public ICommand FilterTextChangeCommand { get; }

        public ICommand ClearAllColumnFiltersCommand { get; }

        public ICommand HeaderExpandedCommand { get; }
        public ICommand HeaderCollapsedCommand { get; }

        public ICommand UpdateClearActionCommand { get; }

        /// <summary>
        /// Names of expanded column headers; the expand command keeps each name at most once.
        /// </summary>
        public List<string> ExpandedColumns { get; } = new List<string>();

        public bool ColumnFilterActive
        {
            get => mColumnFilterActive;
            set
            {
                mColumnFilterActive = value;
                // The notification is raised even when the value is unchanged.
                OnPropertyChanged("ColumnFilterActive");
            }
        }

        private void UpdateIsFiltered()
        {
            ColumnFilterActive = mFilterHelper.IsFiltered;
        }

        private void FilterTextChangeCommandExecute(object[] parameters)
        {
            mFilterHelper.FilterTextUpdated((string)parameters[0], (string)parameters[1], (Action)parameters[2]);
        }

        private void HeaderExpandedCommandExecute(object x)
        {
            // A non-string parameter becomes null, and a single null entry can then be stored.
            var column = x as string;
            if (!ExpandedColumns.Contains(column))
            {
                ExpandedColumns.Add(column);
            }
        }

        private void HeaderCollapsedCommandExecute(object x)
        {
            var name = x as string;

            // RemoveAll clears every matching entry, including a null name when the parameter is
            // not a string.
            ExpandedColumns.RemoveAll(c => c == name);
        }



        protected void ClearDataGridColumnFilters()
        {
            // The flag is cleared before the helper resets its filters, so the clear-all command
            // disables at once.
            ColumnFilterActive = false;
            mFilterHelper.ClearAllFilters();
        }

        public void UpdateClearActionCommandExecute(object[] parameters)
        {
            var columnName = parameters[0] as string;
            var action = parameters[1] as Action;

            mFilterHelper.UpdateClearAction(columnName, action);
        }

        public Dictionary<string, MultiTermFilter> ColumnFilters => mFilterHelper.ColumnFilters;

        /// <summary>
        /// Skips columns whose filter text is blank; e.g. {Name: "abc", Id: ""} yields only "Name:
        /// abc".
        /// </summary>
        protected IEnumerable<string> FilterDisplaysGetter()
        {
            return ColumnFilters.Where(cf => !string.IsNullOrWhiteSpace(cf.Value.FilterText))
                                .Select(cf => cf.Key + ": " + cf.Value.FilterText);
        }

        /// <summary>
        /// ToList materialises each difference before removing, because removing from ColumnFilters
        /// or ExpandedColumns while enumerating them would throw. E.g. filters on A and B with
        /// active columns {A} drop B's filter and any expanded B header.
        /// </summary>
        protected void ClearInactiveFilterColumns(List<string> activeColumnNames)
        {
            // Clear filters for columns no longer present
            ColumnFilters.Select(cf => cf.Key)
                .Except(activeColumnNames)
                .ToList()
                .ForEach(f => ColumnFilters.Remove(f));

            // Clear filters expanded for columns no longer present
            ExpandedColumns.Except(activeColumnNames)
                .ToList()
                .ForEach(f => ExpandedColumns.Remove(f));

            // Update icon
            UpdateIsFiltered();
        }

        protected bool DataGridColumnFilterIsActive()
        {
            return mFilterHelper.IsFiltered;
        }
    }
} // namespace ToolControlGUI.Shared
