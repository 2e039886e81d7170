/*
 * Overlay view model for choosing screen objects from a NumRows by NumCols grid of selectable
 * wrappers. Select all and clear all set IsSelected on every item. Finish calls OnFinished and
 * then passes the wrapped objects of the selected items to the callback. Both cancel commands call
 * OnFinished and then pass null, so the callback can tell a cancel apart from an empty selection.
 * The QR, help, diagnostics, settings and advance commands are exposed but always disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ToolControlGUI.Shared.Views;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;
using ToolControlSystem.LocalizedText;

namespace ToolControlGUI.Shared.SelectorLists
{
    public class MultiItemSelectVM : AbstractOverlayVM, IStandardDeviceOverlay
    {
        public ObservableCollectionRange<SelectableScreenObject> Items { get; private set; }
        public int NumRows { get; }
        public int NumCols { get; }
        public string UserInstructions { get; }
        /// <summary>
        /// Gets the selected wrapped objects on finish, or null on cancel. May be null, in which
        /// case nothing is reported.
        /// </summary>
        private readonly Action<List<IScreenObject>> mCallback;

        public ICommand HelpCommand { get; }

        public ICommand QrCommand { get; }

        public ICommand DiagnosticsCommand { get; }
        public ICommand SettingsCommand { get; }
        public ICommand AdvanceCommand { get; }
        public ICommand FinishCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand AltCancelCommand { get; }
        public ICommand SelectAllCommand { get; }
        public ICommand ClearAllCommand { get; }
        /// <summary>
        /// One label combining the two localized strings with a slash.
        /// </summary>
        public string AltCancelText { get; } = GUIStrings.DontKnow + "/" + GUIStrings.Cancel;
        public bool ItemsIsEmpty { get; }
        public bool SupportsSelectAll { get; }
        public bool SupportsAltCancel { get; }
        public SelectionMode ListBoxSelectionMode { get; }
        public string NoItemsToFilter { get; }
        public HorizontalAlignment HorizontalItemTextAlignment { get; }
        public VerticalAlignment VerticalItemTextAlignment { get; }

        public MultiItemSelectVM(
            IDisplayManagerInfo info,
            string userPrompt,
            IEnumerable<SelectableScreenObject> items,
            Action<List<IScreenObject>> callback,
            bool allowCancel = false,
            bool allowSelectAll = true,
            bool allowAltCancel = false,
            int numRows = 3,
            int numCols = 2,
            bool allowMultiSelect = true,
            string noItemsToFilterText = null,
            HorizontalAlignment horizontalItemTextAlignment = HorizontalAlignment.Center,
            VerticalAlignment verticalItemTextAlignment = VerticalAlignment.Center)
            : base(info, ConditionLocations.None)
        {
            NumRows = numRows;
            NumCols = numCols;
            UserInstructions = userPrompt;

            mCallback = callback;

            // The input is materialized here, so it is enumerated once on the calling thread.
            var itemList = items.ToList();
            // Items is built through the UI thread helper. The next line reads Items.Count right
            // away, so this relies on the helper having finished assigning Items before it
            // returns.
            ThreadHelper.LaunchOnUIThreadWithExceptionsOnCallingThread(() => Items = new ObservableCollectionRange<SelectableScreenObject>(itemList));
            ItemsIsEmpty = Items.Count == 0;
            SupportsSelectAll = allowSelectAll;
            // Alt cancel is offered only when select all is off. For example, allowAltCancel true
            // with allowSelectAll true gives false.
            SupportsAltCancel = allowAltCancel && !allowSelectAll;
            // Single mode also disables Finish, because its CanExecute requires allowMultiSelect.
            ListBoxSelectionMode = allowMultiSelect ? SelectionMode.Multiple : SelectionMode.Single;
            NoItemsToFilter = noItemsToFilterText ?? GUIStrings.NoAvailableItemsToFilter;
            HorizontalItemTextAlignment = horizontalItemTextAlignment;
            VerticalItemTextAlignment = verticalItemTextAlignment;

            // Both conditions must hold: multi-select must be allowed, and the virtual
            // FinishCanExecute must agree, which subclasses can tighten.
            FinishCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.MIOS_Finish)
            {
                CanExecuteDelegate = x => allowMultiSelect && FinishCanExecute(),
                ExecuteDelegate = x => FinishExecute(),
            };

            SelectAllCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.MIOS_SelectAll)
            {
                CanExecuteDelegate = x => true,
                ExecuteDelegate = x => SelectAllExecute(),
            };

            ClearAllCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.MIOS_DeselectAll)
            {
                CanExecuteDelegate = x => true,
                ExecuteDelegate = x => ClearAllExecute(),
            };

            // Cancel is enabled only when allowCancel is set and alt cancel is not offered, so at
            // most one of Cancel and AltCancel is enabled at a time.
            CancelCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.MIOS_Cancel)
            {
                CanExecuteDelegate = x => !SupportsAltCancel & allowCancel,
                ExecuteDelegate = x => CancelExecute(),
            };

            AltCancelCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.MIOS_AltCancel)
            {
                CanExecuteDelegate = x => SupportsAltCancel,
                ExecuteDelegate = x => CancelExecute(),
            };

            // This and the following four commands exist only to be bound. They report CanExecute
            // false and do nothing.
            QrCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.MIOS_QR)
            {
                CanExecuteDelegate = x => false,
                ExecuteDelegate = x => { },
            };

            HelpCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.MIOS_Help)
            {
                CanExecuteDelegate = x => false,
                ExecuteDelegate = x => { },
            };

            DiagnosticsCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.MIOS_Diagnostics)
            {
                CanExecuteDelegate = x => false,
                ExecuteDelegate = x => { },
            };

            SettingsCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.MIOS_Settings)
            {
                CanExecuteDelegate = x => false,
                ExecuteDelegate = x => { },
            };

            AdvanceCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.MIOS_AdvancedSettings)
            {
                CanExecuteDelegate = x => false,
                ExecuteDelegate = x => { },
            };
        }

        /// <summary>
        /// Sets every item, including ones the view may not currently show.
        /// </summary>
        private void SelectAllExecute()
        {
            foreach (SelectableScreenObject item in Items)
            {
                item.IsSelected = true;
            }
        }

        private void ClearAllExecute()
        {
            foreach (SelectableScreenObject item in Items)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// OnFinished runs before the callback, so the overlay is finished whatever the callback
        /// does.
        /// </summary>
        private void CancelExecute()
        {
            OnFinished();
            mCallback?.Invoke(null);
        }

        private void FinishExecute()
        {
            // Results follow the order of Items, not the order the user clicked. If nothing is
            // selected, the result is an empty list, not null.
            var selectedItems = Items.Where(t => t.IsSelected).Select(t => t.WrappedScreenObject).ToList();

            Log.Write($"User selected {selectedItems.Count()} items");
            OnFinished();
            mCallback?.Invoke(selectedItems);
        }

        /// <summary>
        /// Extra gate for Finish. The base version always allows it.
        /// </summary>
        protected virtual bool FinishCanExecute()
        {
            return true;
        }
    }
}
