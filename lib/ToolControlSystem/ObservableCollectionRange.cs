using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ToolControlSystem
{
    /// <summary>
    /// ObservableCollection that can replace its contents with one Reset notification.
    /// </summary>
    public class ObservableCollectionRange<T> : ObservableCollection<T>
    {
        private readonly object mCollectionLock;

        /// <param name="collectionLock">Lock held while ClearAndAddRange replaces the items; the collection itself when null.</param>
        public ObservableCollectionRange(IEnumerable<T> items, object collectionLock = null)
            : base(items)
        {
            mCollectionLock = collectionLock ?? this;
        }

        public void ClearAndAddRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            lock (mCollectionLock)
            {
                Items.Clear();
                foreach (T item in items)
                {
                    Items.Add(item);
                }
            }
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
