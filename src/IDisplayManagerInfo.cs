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
    /// The hub every view model gets: database, service, events, the logged-in employee and the overlay stack.
    /// </summary>
    public interface IDisplayManagerInfo
    {
        DbConnectionStringBuilder DbConnectionString { get; }
        WcfLocation CurrentLocation { get; }
        WcfEmployee CurrentEmployee { get; }
        bool IsEmployeeLoggedIn { get; }
        IAdminClientService ServiceInterface { get; }
        IFileStreamService StreamInterface { get; }
        IEventAggregator EventManager { get; }
        UserDefinedFieldCache UserDefinedFieldCache { get; }
        GuiTypes GuiType { get; }
        IErrorHandlerFactory ErrorHandlerFactory { get; }

        /// <summary>
        /// Overlays shown, the last one on top.
        /// </summary>
        ObservableCollection<AbstractOverlayVM> Overlays { get; }
        void ShowOverlay(AbstractOverlayVM vm);
        void CloseOverlay(AbstractOverlayVM vm);
    }
}
