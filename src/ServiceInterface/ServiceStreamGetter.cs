using System.IO;
using ToolControlSystem.Interfaces;
using ToolControlSystem.Wcf;

namespace ToolControlGUI.ServiceInterface
{
    /// <summary>
    /// Gets the file a transfer request names from the stream service.
    /// </summary>
    public class ServiceStreamGetter
    {
        private readonly IFileStreamService mStreamInterface;
        private readonly WcfFileTransferRequest mRequest;

        public ServiceStreamGetter(IFileStreamService streamInterface, WcfFileTransferRequest request)
        {
            this.mStreamInterface = streamInterface;
            this.mRequest = request;
        }

        /// <summary>
        /// A new stream of the file on each read; the reader disposes it.
        /// </summary>
        public Stream TheStream
        {
            get
            {
                return this.mStreamInterface.FileTransferStream(this.mRequest);
            }
        }
    }
}
