/*
 * Declares file retrieval through a stream service and transfer request: GetStream supplies a
 * Stream, ProcessStream consumes one, and Cleanup follows, with flags for zip extraction, service
 * update and local saving.
 */
using ToolControlSystem.Interfaces;
using ToolControlSystem.Wcf;
using System.IO;

namespace ToolControlGUI.Shared.FileManagement
{
    public interface IFileGetter
    {
        IFileStreamService StreamInterface { get; }
        WcfFileTransferRequest FileInfo { get; }
        bool ExtractFromZip { get; }
        bool ForceServiceUpdate { get; }
        bool LocalSaveOverride { get; }

        Stream GetStream();
        void ProcessStream(Stream theStream);
        void Cleanup();
    }
}
