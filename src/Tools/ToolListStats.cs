/*
 * Holds the counts, flags and display name shown for one tool list view. Each setter raises a
 * property-change notice only when the value actually differs, so recomputing identical numbers on
 * every refresh causes no redundant UI updates.
 */
using Common;

namespace ToolControlGUI.Tools
{
    public class ToolListStats : NotifyPropertyChangedBase
    {
        private int mNumIssued;
        private int mNumIssuedConsumable;

        private int mNumAlerts;
        private int mNumStatuses;

        private int mNumManagedOut;
        private int mNumNeedsVerify;

        private bool mIsAllGood;
        private bool mDeviceHasAlerts;

        private string mDisplayName;

        /// <summary>
        /// Each counter works the same way: assigning NumIssued 3 twice in a row raises exactly one
        /// notice.
        /// </summary>
        public int NumIssued
        {
            get => mNumIssued;

            set
            {
                if (mNumIssued != value)
                {
                    mNumIssued = value;
                    OnPropertyChanged(nameof(NumIssued));
                }
            }
        }

        public int NumIssuedConsumable
        {
            get => mNumIssuedConsumable;

            set
            {
                if (mNumIssuedConsumable != value)
                {
                    mNumIssuedConsumable = value;
                    OnPropertyChanged(nameof(NumIssuedConsumable));
                }
            }
        }

        public int NumAlerts
        {
            get => mNumAlerts;

            set
            {
                if (mNumAlerts != value)
                {
                    mNumAlerts = value;
                    OnPropertyChanged(nameof(NumAlerts));
                }
            }
        }

        public int NumStatuses
        {
            get => mNumStatuses;

            set
            {
                if (mNumStatuses != value)
                {
                    mNumStatuses = value;
                    OnPropertyChanged(nameof(NumStatuses));
                }
            }
        }

        public int NumManagedOut
        {
            get => mNumManagedOut;

            set
            {
                if (mNumManagedOut != value)
                {
                    mNumManagedOut = value;
                    OnPropertyChanged(nameof(NumManagedOut));
                }
            }
        }

        public int NumNeedsVerify
        {
            get => mNumNeedsVerify;

            set
            {
                if (mNumNeedsVerify != value)
                {
                    mNumNeedsVerify = value;
                    OnPropertyChanged(nameof(NumNeedsVerify));
                }
            }
        }

        /// <summary>
        /// Not derived here; the owner computes it from the counts and DeviceHasAlerts and assigns
        /// it.
        /// </summary>
        public bool IsAllGood
        {
            get => mIsAllGood;

            set
            {
                if (mIsAllGood != value)
                {
                    mIsAllGood = value;
                    OnPropertyChanged(nameof(IsAllGood));
                }
            }
        }

        /// <summary>
        /// Nothing in this class sets it; the owner's IsAllGood calculation reads whatever value it
        /// holds.
        /// </summary>
        public bool DeviceHasAlerts
        {
            get => mDeviceHasAlerts;

            set
            {
                if (mDeviceHasAlerts != value)
                {
                    mDeviceHasAlerts = value;
                    OnPropertyChanged(nameof(DeviceHasAlerts));
                }
            }
        }

        /// <summary>
        /// Replaced by the owner on culture change; the string comparison is by value, so assigning
        /// identical text raises nothing.
        /// </summary>
        public string DisplayName
        {
            get => mDisplayName;

            set
            {
                if (mDisplayName != value)
                {
                    mDisplayName = value;
                    OnPropertyChanged(nameof(DisplayName));
                }
            }
        }

        /// <summary>
        /// Goes through the DisplayName setter, so a notice fires for any non-null name, before
        /// anything can have subscribed.
        /// </summary>
        public ToolListStats(string displayName)
        {
            DisplayName = displayName;
        }
    }

   
}
