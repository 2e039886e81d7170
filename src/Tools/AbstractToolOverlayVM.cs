using System.ComponentModel;
using System.Windows.Input;
using ToolControlDatabase.DisplayClasses;
using ToolControlGUI.Shared;
using ToolControlSystem.Enums;

namespace ToolControlGUI.Tools
{
    /// <summary>
    /// Overlay that edits one tool through its ToolChangeVM, optionally stepping through the tools of a view,
    /// saving and undoing.
    /// </summary>
    public abstract class AbstractToolOverlayVM : AbstractOverlayVM
    {
        private readonly bool mSupportsSave;
        private readonly bool mSupportsUndo;

        /// <summary>
        /// The view navigated through; null when the overlay was opened on one tool.
        /// </summary>
        protected ICollectionView mToolCollectionView;

        public ToolChangeVM ToolChangeVM { get; protected set; }

        public bool SupportsNavigation { get; }

        public ICommand SaveChangesCommand { get; }
        public ICommand UndoChangesCommand { get; }
        public ICommand PreviousToolCommand { get; }
        public ICommand NextToolCommand { get; }
        public ICommand CloseCommand { get; }

        /// <param name="statusEditOnly">The subclasses give it to their ToolChangeVM, which enforces it.</param>
        protected AbstractToolOverlayVM(IDisplayManagerInfo info, bool supportsNavigation, bool supportsSave, bool statusEditOnly, bool supportsUndo)
            : base(info)
        {
            SupportsNavigation = supportsNavigation;
            mSupportsSave = supportsSave;
            mSupportsUndo = supportsUndo;

            SaveChangesCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.Tools_Edit)
            {
                CanExecuteDelegate = x => mSupportsSave && IsChanged,
                ExecuteDelegate = x => SaveChangesCommandExecute()
            };
            UndoChangesCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.Tools_Edit)
            {
                CanExecuteDelegate = x => mSupportsUndo,
                ExecuteDelegate = x => UndoChangesCommandExecute()
            };
            PreviousToolCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.Tools_Edit)
            {
                CanExecuteDelegate = x => SupportsNavigation,
                ExecuteDelegate = x => Navigate(false)
            };
            NextToolCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.Tools_Edit)
            {
                CanExecuteDelegate = x => SupportsNavigation,
                ExecuteDelegate = x => Navigate(true)
            };
            CloseCommand = new AdvancedCommand(info.ErrorHandlerFactory, ConditionLocations.Tools_Edit)
            {
                ExecuteDelegate = x => OnFinished()
            };
        }

        /// <summary>
        /// Shows the view's current item (a ToolDisplay, or anything else when there is none).
        /// </summary>
        protected abstract void ChangeSelectedTool(object collectionCurrentSelection);

        protected void SelectedToolChanged(ToolDisplay tool)
        {
            CleanupSelectedTool();
            ToolChangeVM.SelectedToolDisplay = tool;
            OnPropertyChanged(nameof(IsChanged));
        }

        /// <summary>
        /// Called before the selected tool is replaced or the overlay closes.
        /// </summary>
        protected virtual void CleanupSelectedTool()
        {
        }

        public virtual bool IsChanged => ToolChangeVM?.SelectedToolDisplay?.IsChanged == true;

        /// <summary>
        /// True when the changes were saved; here nothing is saved.
        /// </summary>
        protected virtual bool SaveChangesCommandExecute()
        {
            return false;
        }

        protected virtual void UndoChangesCommandExecute()
        {
        }

        /// <summary>
        /// Past either end of the view there is no current item, which the subclasses treat as no tool.
        /// </summary>
        private void Navigate(bool forward)
        {
            if (forward)
            {
                mToolCollectionView.MoveCurrentToNext();
            }
            else
            {
                mToolCollectionView.MoveCurrentToPrevious();
            }
            ChangeSelectedTool(mToolCollectionView.CurrentItem);
        }

        /// <summary>
        /// The selection is cleared, so code after a close sees no tool.
        /// </summary>
        protected override void OnFinished()
        {
            CleanupSelectedTool();
            ToolChangeVM.SelectedToolDisplay = null;
            base.OnFinished();
        }
    }
}
