/*
 * Offers the manager's objects as a picker overlay paged in steps of PageSize. Items is built
 * once, on first read, by wrapping each object from GetScreenObjects in a selector display bound
 * to PickCommand; the paging commands move PageOffset and test it against that list's count. Pick
 * and Cancel both go through Pick, which finishes the overlay and then passes the object, or null,
 * to the callback.
 */
using System;
using System.Linq;
using System.Windows.Input;
using ToolControlGUI.Shared;
using ToolControlGUI.Shared.SelectorLists;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;

namespace ToolControlGUI.AdminClient
{
    /// <summary>
    /// Picker of the manager's objects, shown a page at a time. Picking or cancelling closes it and hands the
    /// pick (null on cancel) to the callback.
    /// </summary>
    public class ScreenManagerOverlayVM : AbstractOverlayVM
    {
        private readonly Action<IScreenObject> mOnScreenObjectPicked;
        private ObservableCollectionRange<SelectableScreenObject> mItems;
        private int mPageOffset;

        public ScreenManagerOverlayVM(string title, IScreenObjectManager manager, Action<IScreenObject> onScreenObjectPicked, IDisplayManagerInfo info)
            : base(info)
        {
            Title = title;
            Manager = manager;
            mOnScreenObjectPicked = onScreenObjectPicked;

            PickCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.ScreenObjectSelector_ExecuteSelectAction)
            {
                ExecuteDelegate = x => Pick((IScreenObject)x)
            };
            CancelCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.ScreenObjectSelector_ExecuteSelectAction)
            {
                ExecuteDelegate = x => Pick(null)
            };
            // Offsets start at 0 and move by PageSize, so they stay multiples of 8; from 8 this
            // steps back to 0, where the command disables.
            PreviousPageCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.ScreenObjectSelector_ExecuteSelectAction)
            {
                CanExecuteDelegate = x => PageOffset > 0,
                ExecuteDelegate = x => PageOffset -= PageSize
            };
            // Until Items is first read the count is taken as 0, so this stays disabled. With 20
            // items offsets go 0, 8, 16; at 16, 16 + 8 = 24 is not below 20, so there is no
            // further page.
            NextPageCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.ScreenObjectSelector_ExecuteSelectAction)
            {
                CanExecuteDelegate = x => PageOffset + PageSize < (mItems?.Count ?? 0),
                ExecuteDelegate = x => PageOffset += PageSize
            };
        }

        public string Title { get; }

        public IScreenObjectManager Manager { get; }

        public int PageSize { get; } = 8;

        /// <summary>
        /// Index of the first item shown.
        /// </summary>
        public int PageOffset
        {
            get => mPageOffset;
            // Private so only the paging commands move it; raising PropertyChanged lets bound
            // views follow each step.
            private set
            {
                mPageOffset = value;
                OnPropertyChanged(nameof(PageOffset));
            }
        }

        /// <summary>
        /// Built when the view first reads it, because a ScreenObjectSelectorDisplay takes its background
        /// from the application's resources.
        /// </summary>
        public ObservableCollectionRange<SelectableScreenObject> Items => mItems ?? (mItems = new ObservableCollectionRange<SelectableScreenObject>(
            Manager.GetScreenObjects().Select(o => new SelectableScreenObject(new ScreenObjectSelectorDisplay(o, PickCommand)))));

        /// <summary>
        /// Parameter: the IScreenObject picked.
        /// </summary>
        public ICommand PickCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand PreviousPageCommand { get; }
        public ICommand NextPageCommand { get; }

        private void Pick(IScreenObject screenObject)
        {
            // The overlay is finished before the callback runs, so the callback sees this picker
            // already done.
            OnFinished();
            mOnScreenObjectPicked(screenObject);
        }
    }
}
