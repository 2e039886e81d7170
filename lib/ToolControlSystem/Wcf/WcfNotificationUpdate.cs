using System;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A notification as the program adds or edits it through the service; Id 0 means a new one.
    /// </summary>
    [Serializable]
    public class WcfNotificationUpdate : WcfNotification
    {
    }
}
