using ToolControlSystem.Wcf;

namespace ToolControlGUI.Shared.FileManagement
{
    /// <summary>
    /// Asks the service to have the device at a location send a file; Update is the request as the service accepted it.
    /// </summary>
    public class FileTransferGuiRequester
    {
        private readonly WcfFileTransferRequest mRequest;
        private readonly int mDeviceLocationId;

        public FileTransferGuiRequester(WcfFileTransferRequest request, int deviceLocationId)
        {
            this.mRequest = request;
            this.mDeviceLocationId = deviceLocationId;
        }

        /// <summary>
        /// The accepted request, carrying the device's serial number; null before Execute.
        /// </summary>
        public WcfFileTransferRequest Update { get; private set; }

        public void Execute(IDisplayManagerInfo info)
        {
            this.Update = info.ServiceInterface.FileTransferRequest(this.mRequest, this.mDeviceLocationId);
        }
    }
}
