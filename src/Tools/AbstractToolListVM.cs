using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using Common;
using ToolControlDatabase.DisplayClasses;
using ToolControlGUI.Shared;
using ToolControlSystem;

namespace ToolControlGUI.Tools
{
    /// <summary>
    /// A location's tools and a filtered, sorted view of them. Tools may be changed from any thread while
    /// CollectionLock is held; the view is synchronised with that lock.
    /// </summary>
    public abstract class AbstractToolListVM<T> : NotifyPropertyChangedBase, IDisposable
    {
        protected IDisplayManagerInfo mInfo;

        public ObservableCollectionRange<T> Tools { get; }

        public ICollectionView ToolsView { get; private set; }

        public object CollectionLock { get; } = new object();

        public abstract string PrimaryHeader { get; }

        /// <param name="supportsEditInstance">Whether the subclass offers editing a tool of the list; the list itself does not use it.</param>
        protected AbstractToolListVM(IDisplayManagerInfo info, int filteredLocationId, bool supportsEditInstance)
        {
            mInfo = info;
            Tools = new ObservableCollectionRange<T>(new List<T>(), CollectionLock);

            ThreadHelper.LaunchOnUIThreadWithExceptionsOnCallingThread(() =>
            {
                BindingOperations.EnableCollectionSynchronization(Tools, CollectionLock);
                ToolsView = new CollectionViewSource { Source = Tools }.View;
                ToolsView.Filter = ToolsViewFilter;
            });
            ToolsViewAddSorts();
            BuildToolsList(filteredLocationId);
        }

        /// <summary>
        /// Sorts after those a subclass adds first.
        /// </summary>
        protected virtual void ToolsViewAddSorts()
        {
            new Action(() =>
            {
                ToolsView.SortDescriptions.Add(new SortDescription(nameof(ToolDisplay.PrimaryGridData), ListSortDirection.Ascending));
                ToolsView.SortDescriptions.Add(new SortDescription(nameof(ToolDisplay.ToolDescriptionString), ListSortDirection.Ascending));
            }).LaunchOnUIThreadWithExceptionsOnCallingThread();
        }

        protected abstract void BuildToolsList(int filteredLocationId);

        protected abstract bool ToolsViewFilter(object item);

        protected abstract void RefreshSpecialHandler(bool refreshWasPerformedByUser);

        /// <summary>
        /// Updates what the subclass derives from the tools, then re-applies the view's filter and sorts.
        /// </summary>
        public void Refresh(bool refreshWasPerformedByUser)
        {
            RefreshSpecialHandler(refreshWasPerformedByUser);
            BaseThreadHelper.RefreshOnUIThread(ToolsView);
        }

        public virtual void Dispose()
        {
            lock (CollectionLock)
            {
                foreach (var tool in Tools)
                {
                    (tool as IDisposable)?.Dispose();
                }
            }
        }
    }
}
