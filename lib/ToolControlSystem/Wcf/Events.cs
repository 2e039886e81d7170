using System.Collections.Generic;
using Microsoft.Practices.Composite.Presentation.Events;
using ToolControlSystem.Enums;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// Ids of tools the service changed.
    /// </summary>
    public class ToolUpdateEvent : CompositePresentationEvent<List<int>> { }

    /// <summary>
    /// Ids of master tools the service changed.
    /// </summary>
    public class MasterToolUpdateEvent : CompositePresentationEvent<List<int>> { }

    public class CultureChangedEvent : CompositePresentationEvent<Languages> { }

    /// <summary>
    /// Id of the status type the service changed.
    /// </summary>
    public class StatusTypeUpdateEvent : CompositePresentationEvent<int> { }

    public class ServiceParametersUpdateEvent : CompositePresentationEvent<WcfServiceParameters> { }

    public class FileTransferRequestUpdateEvent : CompositePresentationEvent<WcfFileTransferRequest[]> { }
}
