using System;
using System.IO;
using ToolControlSystem.Interfaces;

namespace ToolControlGUI.ServiceInterface
{
    /// <summary>
    /// Gets the service's own logs of a time range, zipped, from the stream service.
    /// </summary>
    public class ServiceLogGetter
    {
        private readonly IFileStreamService mStreamInterface;
        private readonly DateTime mStartTime;
        private readonly DateTime mEndTime;

        public ServiceLogGetter(IFileStreamService streamInterface, DateTime startTime, DateTime endTime)
        {
            this.mStreamInterface = streamInterface;
            this.mStartTime = startTime;
            this.mEndTime = endTime;
        }

        /// <summary>
        /// A new zip stream on each read; the reader disposes it.
        /// </summary>
        public Stream TheStream
        {
            get
            {
                return this.mStreamInterface.ServiceLogStream(this.mStartTime, this.mEndTime);
            }
        }
    }
}
