using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using ToolControlOperations.FileTransfer;
using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;

namespace ToolControlService
{
    /// <summary>
    /// File transfers, answered from the files folder: Service/ holds the service's own daily logs (Log_yyyyMMdd.txt),
    /// and a folder named after each device's serial number holds that device's files where FileTypesLocator puts them.
    /// A device request is answered as if the device uploaded at once: the files it has are zipped into its Uploads/
    /// folder and announced through FileTransferRequestUpdateEvent; a file the device lacks is never uploaded.
    /// </summary>
    public partial class ServiceStandIn
    {
        public WcfFileTransferRequest FileTransferRequest(WcfFileTransferRequest request, int deviceLocationId)
        {
            string serialNumber;
            lock (mRecords)
            {
                serialNumber = Records<WcfDevice>(DbStreamDataTypes.Device).First(d => d.InventoryLocationId == deviceLocationId).SerialNumber;
            }
            var accepted = CopyRequest(request, request.Type, request.TypeIndex, request.FileName);
            accepted.SerialNumber = serialNumber;

            string deviceFolder = Path.Combine(mFilesFolder, serialNumber);
            var uploads = new List<WcfFileTransferRequest>();
            if (request.Type == FileTypes.LogsDiagnostics)
            {
                // one part per log file, counting down; TypeIndex 0 marks the last part, sent even when no log is in range
                var logs = LogsOfDays(new FileTypesLocator(accepted, deviceFolder, false).FullPath, request.StartTime, request.EndTime);
                for (int part = Math.Max(logs.Count, 1) - 1; part >= 0; part--)
                {
                    uploads.Add(Upload(accepted, FileTypes.LogsDiagnosticsZipped, part, deviceFolder, logs.Skip(logs.Count - 1 - part).Take(1)));
                }
            }
            else
            {
                var zippedTypes = new Dictionary<FileTypes, FileTypes>
                {
                    { FileTypes.Database, FileTypes.DatabaseZipped },
                    { FileTypes.FullPath, FileTypes.FullPathZipped },
                    { FileTypes.LogsWinEvent, FileTypes.LogsWinEventZipped }
                };
                string path = new FileTypesLocator(accepted, deviceFolder, false).FullPath;
                if (File.Exists(path))
                {
                    uploads.Add(Upload(accepted, zippedTypes[request.Type], request.TypeIndex, deviceFolder, new[] { path }));
                }
            }

            if (uploads.Count > 0)
            {
                mEventManager.GetEvent<FileTransferRequestUpdateEvent>().Publish(uploads.ToArray());
            }
            return accepted;
        }

        /// <summary>
        /// A device data file, or a zip a device uploaded; FolderDoesNotExist when the device lacks its folder.
        /// </summary>
        public Stream FileTransferStream(WcfFileTransferRequest request)
        {
            return File.OpenRead(new FileTypesLocator(request, Path.Combine(mFilesFolder, request.SerialNumber), true).FullPath);
        }

        public Stream ServiceLogStream(DateTime startTime, DateTime endTime)
        {
            var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (string log in LogsOfDays(Path.Combine(mFilesFolder, "Service"), startTime, endTime))
                {
                    zip.CreateEntryFromFile(log, "Service/" + Path.GetFileName(log));
                }
            }
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// The daily logs in the folder of the local days that start before endTime and end after startTime.
        /// </summary>
        private static List<string> LogsOfDays(string folder, DateTime startTime, DateTime endTime)
        {
            var logs = new List<string>();
            for (DateTime day = startTime.ToLocalTime().Date; day < endTime.ToLocalTime(); day = day.AddDays(1))
            {
                string path = Path.Combine(folder, "Log_" + day.ToString("yyyyMMdd") + ".txt");
                if (File.Exists(path))
                {
                    logs.Add(path);
                }
            }
            return logs;
        }

        /// <summary>
        /// Zips the files below the device folder into its Uploads folder, entries under the serial number.
        /// </summary>
        private static WcfFileTransferRequest Upload(WcfFileTransferRequest accepted, FileTypes type, int typeIndex, string deviceFolder, IEnumerable<string> files)
        {
            var upload = CopyRequest(accepted, type, typeIndex, $"{type}.{typeIndex}.{Guid.NewGuid():N}.zip");
            string zipPath = new FileTypesLocator(upload, deviceFolder, false).FullPath;
            Directory.CreateDirectory(Path.GetDirectoryName(zipPath));
            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (string file in files)
                {
                    zip.CreateEntryFromFile(file, accepted.SerialNumber + "/" + Path.GetRelativePath(deviceFolder, file).Replace('\\', '/'));
                }
            }
            return upload;
        }

        private static WcfFileTransferRequest CopyRequest(WcfFileTransferRequest request, FileTypes type, int typeIndex, string fileName)
        {
            return new WcfFileTransferRequest
            {
                Type = type,
                TypeIndex = typeIndex,
                FileName = fileName,
                SerialNumber = request.SerialNumber,
                StartTime = request.StartTime,
                EndTime = request.EndTime
            };
        }
    }
}
