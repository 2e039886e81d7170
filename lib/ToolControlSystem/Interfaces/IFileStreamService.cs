using System;
using System.IO;
using ToolControlSystem.Wcf;

namespace ToolControlSystem.Interfaces
{
    /// <summary>
    /// Streaming part of the service contract.
    /// </summary>
    public interface IFileStreamService
    {
        /// <summary>
        /// The requested records, BinaryFormatter-serialised.
        /// </summary>
        Stream DbStream(WcfDbStreamRequest request);

        /// <summary>
        /// The file the request names: a device data file, or a zip a device has uploaded.
        /// </summary>
        Stream FileTransferStream(WcfFileTransferRequest request);

        /// <summary>
        /// A zip of the service's log files from startTime to endTime.
        /// </summary>
        Stream ServiceLogStream(DateTime startTime, DateTime endTime);
    }
}
