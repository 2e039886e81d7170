using System;

namespace ToolControlDatabase.DisplayClasses
{
    /// <summary>
    /// An entry of the service's event log, as streamed by the service.
    /// </summary>
    [Serializable]
    public class EventDisplay
    {
    }
}
