using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    /// <summary>
    /// Writes daily text log files (Log_yyyyMMdd.txt) into LogFolder.
    /// </summary>
    public static class Log
    {
        public enum Type
        {
            Info,
            Warning,
            Error
        }

        private static readonly object mLock = new object();

        /// <summary>
        /// Folder of the log files; the start sets it.
        /// </summary>
        public static string LogFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Logs");

        private static string GetLogPath(DateTime day)
        {
            return Path.Combine(LogFolder, "Log_" + day.ToString("yyyyMMdd") + ".txt");
        }

        public static void Write(string message)
        {
            Write(Type.Info, message);
        }

        public static void Write(Exception ex)
        {
            Write(Type.Error, ex.ToString());
        }

        public static void Write(Type type, string message)
        {
            DateTime now = DateTime.Now;
            lock (mLock)
            {
                Directory.CreateDirectory(LogFolder);
                File.AppendAllText(GetLogPath(now), $"{now:yyyy-MM-dd HH:mm:ss.fff} {type}: {message}{Environment.NewLine}");
            }
        }

        /// <summary>
        /// Paths of the existing log files of the days from start to end; an end at midnight
        /// (as in a range of whole days) leaves that day out. UTC times are read as local days.
        /// </summary>
        public static List<string> GetRangeOfLogs(DateTime start, DateTime end)
        {
            start = start.Kind == DateTimeKind.Utc ? start.ToLocalTime() : start;
            end = end.Kind == DateTimeKind.Utc ? end.ToLocalTime() : end;
            DateTime lastDay = end.TimeOfDay == TimeSpan.Zero && end > start ? end.Date.AddDays(-1) : end.Date;
            List<string> files = new List<string>();
            for (DateTime day = start.Date; day <= lastDay; day = day.AddDays(1))
            {
                string path = GetLogPath(day);
                if (File.Exists(path))
                {
                    files.Add(path);
                }
            }
            return files;
        }
    }
}
