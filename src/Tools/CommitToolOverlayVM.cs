/*
 * Drives an editing overlay for a single tool that reloads the tool from the database and writes
 * edits back through ToolChangeVM. A tool id, or a collection view's current item, is turned into
 * an id; LoadFromToolId then fetches a fresh ToolDisplay and hands it to the base class.
 * Background ToolUpdateEvent and MasterToolUpdateEvent messages reload the open tool when it, its
 * parent or its master tool changes, and OnFinished must run to drop those subscriptions. The
 * mUpdatePending flag, shared by saving and reloading, suppresses the lose-changes warning for the
 * update that follows a save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using System.Windows.Input;
using Common;
using Microsoft.Practices.Composite.Presentation.Events;
using ToolControlDatabase;
using ToolControlDatabase.DisplayClasses;
using ToolControlDatabase.Getters;
using ToolControlGUI.AdminClient;
using ToolControlGUI.MasterTools;
using ToolControlGUI.ServiceInterface;
using ToolControlGUI.Shared;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;
using ToolControlSystem.LocalizedText;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.Tools
{
	public class CommitToolOverlayVM : AbstractToolOverlayVM
	{
	    /// <summary>
	    /// True from the start of a save until the next reload; while it is set, IsChanged reports
	    /// false, so the update event produced by the save reloads without a warning.
	    /// </summary>
	    private bool mUpdatePending;

	    public ICommand ChangeMasterToolCommand { get; }

	    public CommitToolOverlayVM(IDisplayManagerInfo info, WcfEmployee sessionEmployee, ICollectionView toolView, bool statusEditOnly = false, bool initiallySelectStatusTab = false,
	        ToolChangeVM toolChangeVM = null) : this(info, sessionEmployee, statusEditOnly, initiallySelectStatusTab, true, toolChangeVM)
	    {
		    // The first tool shown is whichever item the view currently points at;
		    // GetIdFromCollectionObject maps a current item that is not a ToolDisplay to id -1.
		    mToolCollectionView = toolView;
		    ChangeSelectedTool(mToolCollectionView.CurrentItem);
	    }

	    public CommitToolOverlayVM(IDisplayManagerInfo info, WcfEmployee sessionEmployee, int? toolId = null, bool statusEditOnly = false, bool initiallySelectStatusTab = false,
	        ToolChangeVM toolChangeVM = null) : this(info, sessionEmployee, statusEditOnly, initiallySelectStatusTab, false, toolChangeVM)
	    {
	        // Null and -1 both mean no tool, so the overlay opens with nothing loaded and makes no
	        // database read.
	        if (toolId != null && toolId != -1)
	        {
	            LoadFromToolId(toolId.Value);
	        }
	    }

	    /// <summary>
	    /// Serialises reloads between the UI thread and the background event handlers; C# locks are
	    /// re-entrant, so OnToolUpdate can hold this lock and still call LoadFromToolId.
	    /// </summary>
	    private readonly object mLoadFromToolIdLock = new object();

        private CommitToolOverlayVM(IDisplayManagerInfo info, WcfEmployee sessionEmployee, bool statusEditOnly, bool initiallySelectStatusTab, bool supportsNavigation, ToolChangeVM toolChangeVM)
            : base(info, supportsNavigation, true, statusEditOnly, true)
		{
	        // Both subscriptions pass keepSubscriberReferenceAlive as true, so the event
	        // aggregator holds this instance strongly until OnFinished unsubscribes; the handlers
	        // run on background threads, not the UI thread.
	        Info.EventManager.GetEvent<ToolUpdateEvent>().Subscribe(OnToolUpdate, ThreadOption.BackgroundThread, true);
		    Info.EventManager.GetEvent<MasterToolUpdateEvent>().Subscribe(OnMasterToolUpdate, ThreadOption.BackgroundThread, true);

		    // A caller may share an existing ToolChangeVM; otherwise one is created from the flags
		    // given here.
		    ToolChangeVM = toolChangeVM ?? new ToolChangeVM(info, sessionEmployee, true, true, statusEditOnly, initiallySelectStatusTab);
		    // The command is enabled only while ToolChangeVM allows editing info.
		    ChangeMasterToolCommand = new AdvancedCommand(Info.ErrorHandlerFactory, ConditionLocations.CommitToolOverlayVM_ChangeMasterToolCommand, HandlerType.DisplayOverlay_Background)
		    {
		        CanExecuteDelegate = x => ToolChangeVM.CanEditInfo,
		        ExecuteDelegate = x => ChangeMasterToolCommandExecute()
		    };
        }

        protected override void OnFinished()
	    {
	        // Unsubscribing is required because the strong subscriptions would otherwise keep this
	        // overlay alive and reacting to updates after it closes.
	        Info.EventManager.GetEvent<MasterToolUpdateEvent>().Unsubscribe(OnMasterToolUpdate);
	        Info.EventManager.GetEvent<ToolUpdateEvent>().Unsubscribe(OnToolUpdate);

            base.OnFinished();
        }

        protected override void ChangeSelectedTool(object collectionCurrentSelection)
        {
            LoadFromToolId(GetIdFromCollectionObject(collectionCurrentSelection));
        }

        /// <summary>
        /// Any selection that is not a ToolDisplay, null included, becomes -1.
        /// </summary>
        private int GetIdFromCollectionObject(object collectionCurrentSelection)
        {
            return collectionCurrentSelection is ToolDisplay selectedTool ? selectedTool.Id : -1;
        }

        private void LoadFromToolId(int toolId)
        {
            lock (mLoadFromToolIdLock)
            {
                // Clearing the flag first ends the save window, so once the fresh copy is loaded,
                // later edits count as changes again.
                mUpdatePending = false;
                ToolDisplay tool;
                // A connection is opened for each load and disposed before the UI is updated, so
                // none is held while the overlay is shown.
                using (DbConnection connection = DalFactory.GetDbConnection(Info.DbConnectionString))
                {
                    connection.Open();
                    tool = new ToolDisplayGetter(connection, Info.UserDefinedFieldCache).GetByPrimaryKey(toolId);
                }

                // A missing row closes the overlay rather than leaving the old copy on screen.
                if (tool == null)
                {
                    Log.Write("Tool id not in database, assuming service sync remapped id.  Closing window.");
                    OnFinished();
                    return;
                }

                SelectedToolChanged(tool);
            }
        }

        protected override void CleanupSelectedTool()
        {
            base.CleanupSelectedTool();
            // After the base cleanup, the ToolDisplay held by ToolChangeVM is disposed; it is null
            // when nothing has been loaded.
            ToolChangeVM.SelectedToolDisplay?.Dispose();
        }

        public override bool IsChanged
        {
            get
            {
                // Example: right after SaveChangesWrapped sets mUpdatePending, base.IsChanged may
                // still be true, but this returns false until LoadFromToolId clears the flag.
                return !mUpdatePending && base.IsChanged;
            }
        }
        protected override bool SaveChangesCommandExecute()
        {
            // The handler's nullable result is compared with true, so any outcome other than the
            // lambda returning true is reported as a failed save.
            return ExceptionHelper.ExceptionDisplayHandler<bool?>(ConditionLocations.CommitToolOverlayVM_SaveChangesCommandExecute, Info, () =>
            {
                SaveChangesWrapped();

                return true;
            }) == true;
        }
        
        protected virtual void SaveChangesWrapped()
        {
            // Set before the service call so that an update event raised by the save, possibly on
            // a background thread, already sees it.
            mUpdatePending = true;
            try
            {
                ToolChangeVM.ExecuteChangeUpdater(ToolChangeVM.SelectedToolDisplay.WcfUpdate(DateTime.UtcNow, Info.CurrentEmployee));
            }
            catch
            {
                // On failure the flag is cleared so the unsaved edits count as changed again, and
                // the exception goes on to the display handler.
                mUpdatePending = false;
                throw;
            }
        }

        protected override void UndoChangesCommandExecute()
        {
            ExceptionHelper.ExceptionDisplayHandler(ConditionLocations.CommitToolOverlayVM_UndoChangesCommandExecute, Info, () =>
            {
                // Undo reloads the stored copy; with no tool or id -1 there is nothing to reload,
                // so the overlay closes instead.
                if (ToolChangeVM.SelectedToolDisplay?.Id != null && ToolChangeVM.SelectedToolDisplay?.Id != -1)
                {
                    LoadFromToolId(ToolChangeVM.SelectedToolDisplay.Id);
                }
                else
                {
                    OnFinished();
                }
            });
        }

        private void OnMasterToolUpdate(List<int> masterToolIdList)
        {
	        // Null when there is no ToolChangeVM or no selected tool, in which case the update is
	        // ignored.
	        int? selectedMasterToolId = ToolChangeVM?.SelectedToolDisplay?.MasterTool.Id;
			if(masterToolIdList != null && selectedMasterToolId != null && masterToolIdList.Contains(selectedMasterToolId.Value))
	        {
		        // A change to the selected tool's master tool is handled as an update of the
		        // selected tool itself.
		        OnToolUpdate(new List<int>{ToolChangeVM.SelectedToolDisplay.Id});
	        } 
        }

	    void OnToolUpdate(List<int> toolIds)
        {
            if (ToolChangeVM == null)
            {
                return;
            }

            // A tool matches by its own id or by its parent id; with selected tool 7 whose
            // ParentToolID is 12, both the list {7} and the list {12} trigger a reload.
            if (toolIds.Any(toolId => toolId == ToolChangeVM.SelectedToolDisplay?.Id || toolId == ToolChangeVM.SelectedToolDisplay?.ToolInfo.ParentToolID))
            {
                lock (mLoadFromToolIdLock)
                {
                    // The reload overwrites user edits, so a notice is shown first; after a save,
                    // mUpdatePending makes IsChanged false and no notice appears.
                    if (IsChanged)
                    {
                        new MessageOverlayVM(GUIStrings.UpdateWhileEditingLoseChanges, Info).Launch();
                    }

                    LoadFromToolId(ToolChangeVM.SelectedToolDisplay.Id);
                }
            }

            // Checked whether or not a reload happened, so an overlay with no selected tool closes
            // on any update event.
            if (ToolChangeVM.SelectedToolDisplay == null)
            {
                OnFinished();
            }
        }

        private void ChangeMasterToolCommandExecute()
        {
	        // The master tool is switched through the service on the stored tool, so pending local
	        // edits must be saved first.
	        if (ToolChangeVM.SelectedToolDisplay.IsChanged)
	        {
		        new MessageOverlayVM(GUIStrings.SaveChangesFirst, Info).Launch();
	            return;
	        }

	        if (!ToolChangeVM.SelectedToolDisplay.MasterTool.IssueBehavior.ValidToSwapForToolInstance())
	        {
	            // The IssueBehavior type converter supplies the behaviour's display name in the
	            // current UI culture.
	            TypeConverter ibConverter = TypeDescriptor.GetConverter(typeof(IssueBehavior));
	            string ibConvertedName = ibConverter.ConvertToString(null, System.Globalization.CultureInfo.CurrentUICulture, ToolChangeVM.SelectedToolDisplay.MasterTool.IssueBehavior);
	            new MessageOverlayVM(GUIStrings.NotSupported + ": (" + GUIStrings.IssueBehavior + " - " + ibConvertedName + ")", Info).Launch();
	            return;
	        }

	        // The picker lists only master tools whose IssueBehavior is valid for swapping, built
	        // from every IssueBehavior value that passes ValidToSwapForToolInstance.
	        new ScreenManagerOverlayVM(GUIStrings.SelectNewValue + ": " + GUIStrings.MasterTool + " (" + ToolChangeVM.SelectedToolDisplay.ToolDescriptionString + ")",
	            new MasterToolsManagerTypeConstrained(Info,
	                Enum.GetValues(typeof(IssueBehavior)).Cast<IssueBehavior>().Where(ib => ib.ValidToSwapForToolInstance()).ToList()),
	            onScreenObjectPicked: OnNewMasterToolPicked, info: Info).Launch();
        }

	    private void OnNewMasterToolPicked(IScreenObject selection)
	    {
	        // A null selection is only logged, and no service call is made.
	        if (selection != null)
	        {
	            ExceptionHelper.ExceptionDisplayHandler(ConditionLocations.CommitToolOverlayVM_OnNewMasterToolPicked, Info, () =>
	            {
	                ServiceOperationWrapper.TryServiceOp_Exception(Info, ConditionLocations.CommitToolOverlayVM_OnNewMasterToolPicked,
	                    () =>
	                    {
	                        // Sends the tool id, the new master tool id and the current device
	                        // location; this method does not reload the tool itself, so any
	                        // refresh comes through the update event handlers.
	                        Info.ServiceInterface.ToolInstanceChangeMasterToolUpdate(ToolChangeVM.SelectedToolDisplay.Id, selection.Id,
	                            ToolChangeVM.SelectedToolDisplay.ToolInfo.DeviceLocationID);
	                    });
	            });

	        }
	        else
	        {
	            Log.Write("Selection was null");
	        }
	    }
    }
}
