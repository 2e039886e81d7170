using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;

namespace ToolControlSystem.Interfaces
{
    /// <summary>
    /// Service contract the admin client calls.
    /// </summary>
    public interface IAdminClientService
    {
        AuthenticationResult AdminLogIn(string userName, string password, string newPassword);

        void ToolInstanceChangeMasterToolUpdate(int toolId, int masterToolId, int? deviceLocationId);

        /// <summary>
        /// Applies an edit of a tool and its statuses.
        /// </summary>
        void ToolUpdate(WcfToolUpdate update);

        /// <summary>
        /// Adds the notification (Id 0) or replaces the one with its Id.
        /// </summary>
        void NotificationUpdate(WcfNotificationUpdate notification);

        void NotificationDelete(int notificationId);

        /// <summary>
        /// Sends a file request to the device at the location; returns it as accepted, with the device's serial number.
        /// </summary>
        WcfFileTransferRequest FileTransferRequest(WcfFileTransferRequest request, int deviceLocationId);
    }
}
