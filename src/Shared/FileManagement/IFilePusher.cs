/*
 * Declares pushing the file at FilePath through a stream service, described by a transfer request,
 * via GetStream and Push.
 */
using ToolControlSystem.Interfaces;
using ToolControlSystem.Wcf;
using System.IO;

namespace ToolControlGUI.Shared.FileManagement
{
    public interface IFilePusher
    {
        string FilePath { get; }
        IFileStreamService StreamInterface { get; }
        WcfFileTransferRequest FileInfo { get; }

        Stream GetStream();
        void Push();
    }
}
