/*
 * Implements the shared hub handed to view models: the constructor stores the database, events and
 * service interfaces, then builds the error handler factory around this instance; the logged-in
 * employee and location stay settable afterwards, and overlays are added and removed through the
 * UI thread.
 */
using System.Collections.ObjectModel;
using System.Data.Common;
using Microsoft.Practices.Composite.Events;
using ToolControlDatabase.UserDefinedFields;
using ToolControlGUI.Shared;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;
using ToolControlSystem.Wcf;

namespace ToolControlGUI
{
    /// <summary>
    /// The one IDisplayManagerInfo, made by the start (and the tests). Holds no WPF types.
    /// </summary>
    public class DisplayManagerInfo : IDisplayManagerInfo
    {
        public DisplayManagerInfo(DbConnectionStringBuilder dbConnectionString, IEventAggregator eventManager,
            IAdminClientService serviceInterface, IFileStreamService streamInterface)
        {
            DbConnectionString = dbConnectionString;
            EventManager = eventManager;
            ServiceInterface = serviceInterface;
            StreamInterface = streamInterface;
            // Created last, so the factory receives this object with its other properties already
            // set.
            ErrorHandlerFactory = new ErrorHandlerFactory(this);
        }

        public DbConnectionStringBuilder DbConnectionString { get; }
        public WcfLocation CurrentLocation { get; set; }
        public WcfEmployee CurrentEmployee { get; set; }
        /// <summary>
        /// Derived on each read, so logging in or out is just setting CurrentEmployee.
        /// </summary>
        public bool IsEmployeeLoggedIn => CurrentEmployee != null;
        public IAdminClientService ServiceInterface { get; }
        public IFileStreamService StreamInterface { get; }
        public IEventAggregator EventManager { get; }
        public UserDefinedFieldCache UserDefinedFieldCache { get; set; }
        public GuiTypes GuiType { get; set; }
        public IErrorHandlerFactory ErrorHandlerFactory { get; }

        /// <summary>
        /// Views bind to this collection; the last entry is shown on top.
        /// </summary>
        public ObservableCollection<AbstractOverlayVM> Overlays { get; } = new ObservableCollection<AbstractOverlayVM>();

        /// <summary>
        /// Puts the overlay on top; the collection is changed on the UI thread.
        /// </summary>
        public void ShowOverlay(AbstractOverlayVM vm)
        {
            BaseThreadHelper.RunOnUIThread(() => Overlays.Add(vm));
        }

        public void CloseOverlay(AbstractOverlayVM vm)
        {
            // Removing an overlay that is not in the collection leaves it unchanged.
            BaseThreadHelper.RunOnUIThread(() => Overlays.Remove(vm));
        }
    }
}
