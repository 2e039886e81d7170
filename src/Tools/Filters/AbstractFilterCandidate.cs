using Common;

namespace ToolControlGUI.Tools.Filters
{
    /// <summary>
    /// A filter the inventory search offers: while active, its predicate is in the filter manager under its key.
    /// </summary>
    public abstract class AbstractFilterCandidate : NotifyPropertyChangedBase
    {
        private readonly IFilterManager mFilterManager;
        private readonly FilterKeys mKey;
        private bool mIsActive;

        protected AbstractFilterCandidate(IFilterManager filterManager, FilterKeys key, string displayName)
        {
            mFilterManager = filterManager;
            mKey = key;
            DisplayName = displayName;
        }

        public string DisplayName { get; }

        public bool IsActive
        {
            get => mIsActive;
            set
            {
                if (mIsActive != value)
                {
                    mIsActive = value;
                    if (value)
                    {
                        mFilterManager.AddFilter(mKey, Filter);
                    }
                    else
                    {
                        mFilterManager.RemoveFilter(mKey);
                    }
                    OnPropertyChanged(nameof(IsActive));
                }
            }
        }

        /// <summary>
        /// True when the item is to be shown.
        /// </summary>
        protected abstract bool Filter(object item);
    }
}
