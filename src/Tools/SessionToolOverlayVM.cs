/*
 * Opens a tool overlay on a ToolDisplay already in memory, either a given tool or the current item
 * of a collection view, with navigation enabled only for the view. It makes no database read and
 * subscribes to no update events, and a selection that is not a ToolDisplay closes the overlay at
 * once.
 */
using System.ComponentModel;
using ToolControlDatabase.DisplayClasses;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.Tools
{
    public class SessionToolOverlayVM : AbstractToolOverlayVM
    {

        public SessionToolOverlayVM(IDisplayManagerInfo info, WcfEmployee sessionEmployee, ICollectionView toolView, bool statusEditOnly = false, bool initiallySelectStatusTab = true) 
            : this(info, sessionEmployee, statusEditOnly, initiallySelectStatusTab, true)
        {
            mToolCollectionView = toolView;
            ChangeSelectedTool(mToolCollectionView.CurrentItem);
        }

        public SessionToolOverlayVM(IDisplayManagerInfo info, WcfEmployee sessionEmployee, ToolDisplay tool, bool statusEditOnly = false, bool initiallySelectStatusTab = true) 
            : this(info, sessionEmployee, statusEditOnly, initiallySelectStatusTab, false)
        {
            ChangeSelectedTool(tool);
        }

        private SessionToolOverlayVM(IDisplayManagerInfo info, WcfEmployee sessionEmployee, bool statusEditOnly, bool initiallySelectStatusTab, bool supportsNavigation)
            : base(info, supportsNavigation, false, statusEditOnly, false)
        {
            ToolChangeVM = new ToolChangeVM(info, sessionEmployee, statusEditOnly, false, initiallySelectStatusTab);

        }

        protected override void ChangeSelectedTool(object collectionCurrentSelection)
        {
            // A null selection, or one of any other type, ends the overlay instead of showing an
            // empty tool.
            if (collectionCurrentSelection is ToolDisplay selectedTool)
            {
                SelectedToolChanged(selectedTool);
            }
            else
            {
                OnFinished();
            }
        }

    }
}
