/*
 * Pairs a screen object with a selection flag that the picker can bind to; the name is read
 * through from the wrapped object.
 */
using Common;
using ToolControlSystem.Interfaces;

namespace ToolControlGUI.Shared.SelectorLists
{
    /// <summary>
    /// Wraps a screen object with a selection flag for the multi-item picker.
    /// </summary>
    public class SelectableScreenObject : NotifyPropertyChangedBase
    {
        private bool mIsSelected;

        public SelectableScreenObject(IScreenObject wrappedScreenObject)
        {
            WrappedScreenObject = wrappedScreenObject;
        }

        public IScreenObject WrappedScreenObject { get; }

        public string DisplayName => WrappedScreenObject.DisplayName;

        public bool IsSelected
        {
            get => mIsSelected;
            set
            {
                // A notice is raised on every set, even when the value does not change.
                mIsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}
