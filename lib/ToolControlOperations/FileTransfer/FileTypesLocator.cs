using System.IO;
using ToolControlSystem;
using ToolControlSystem.Enums;
using ToolControlSystem.Wcf;

namespace ToolControlOperations.FileTransfer
{
    /// <summary>
    /// Where the file of a transfer request lives below a device's root folder (an empty root gives the relative path).
    /// </summary>
    public class FileTypesLocator
    {
        /// <param name="folderMustExist">Throw FolderDoesNotExist when the file's folder is missing.</param>
        public FileTypesLocator(WcfFileTransferRequest request, string rootFolder, bool folderMustExist)
        {
            this.FullPath = Path.Combine(rootFolder, GetRelativePath(request));

            if (folderMustExist && !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(this.FullPath))))
            {
                throw new ToolControlException(new ConditionInfo(ConditionCodes.FolderDoesNotExist, ConditionLocations.None, this.FullPath));
            }
        }

        public string FullPath { get; }

        private static string GetRelativePath(WcfFileTransferRequest request)
        {
            switch (request.Type)
            {
                case FileTypes.FullPath:
                    return request.FileName;
                case FileTypes.Database:
                    return "Database/" + request.FileName + ".db";
                case FileTypes.LogsDiagnostics:
                    return "Logs";
                case FileTypes.LogsWinEvent:
                    return "EventLogs/" + (WindowsEventLogTypes)request.TypeIndex + ".evtx";
                case FileTypes.FullPathZipped:
                case FileTypes.DatabaseZipped:
                case FileTypes.LogsDiagnosticsZipped:
                case FileTypes.LogsWinEventZipped:
                    // zips a device has uploaded
                    return "Uploads/" + request.FileName;
                default:
                    // data files, numbered by TypeIndex where a type has several
                    string name = request.Type + (request.TypeIndex > 0 ? "_" + request.TypeIndex : string.Empty);
                    return "Data/" + name + (request.Type.ToString().EndsWith("Csv") ? ".csv" : ".dat");
            }
        }
    }
}
