using System;
using ToolControlSystem.Enums;
using ToolControlSystem.Interfaces;

namespace ToolControlSystem.Wcf
{
    /// <summary>
    /// A file to move between a device, the service and the program.
    /// </summary>
    [Serializable]
    public class WcfFileTransferRequest : ILoggable
    {
        public FileTypes Type { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// Which file of a numbered type, or which part; 0 is the last part.
        /// </summary>
        public int TypeIndex { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string FileName { get; set; }

        public string LogInfo() => $"WcfFileTransferRequest Type={Type} TypeIndex={TypeIndex} SerialNumber={SerialNumber} FileName={FileName} StartTime={StartTime:u} EndTime={EndTime:u}";
    }
}
