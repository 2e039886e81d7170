using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace ToolControlOperations.FileTransfer
{
    /// <summary>
    /// Adds files and streams to a zip file, which is made when missing; the given streams are disposed.
    /// </summary>
    public static class StreamSaving
    {
        /// <summary>
        /// Adds each file under its file name.
        /// </summary>
        public static void AddFilesToZipFile(string zipFilePath, IEnumerable<string> filePaths)
        {
            using (ZipArchive zip = ZipFile.Open(zipFilePath, ZipArchiveMode.Update))
            {
                foreach (string filePath in filePaths)
                {
                    // shared read, since the program may still be writing today's log
                    using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        AddEntry(zip, Path.GetFileName(filePath), file);
                    }
                }
            }
        }

        /// <summary>
        /// Copies every entry of the zip in the stream.
        /// </summary>
        public static void AddZippedStreamToZipFile(string zipFilePath, Stream zippedStream)
        {
            using (ZipArchive source = new ZipArchive(zippedStream, ZipArchiveMode.Read))
            {
                using (ZipArchive zip = ZipFile.Open(zipFilePath, ZipArchiveMode.Update))
                {
                    foreach (ZipArchiveEntry entry in source.Entries)
                    {
                        using (Stream entryStream = entry.Open())
                        {
                            AddEntry(zip, entry.FullName, entryStream);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the stream's content as the entry at entryPath.
        /// </summary>
        public static void AddRawStreamToZipFile(string zipFilePath, string entryPath, Stream rawStream)
        {
            using (rawStream)
            {
                using (ZipArchive zip = ZipFile.Open(zipFilePath, ZipArchiveMode.Update))
                {
                    AddEntry(zip, entryPath.Replace('\\', '/'), rawStream);
                }
            }
        }

        private static void AddEntry(ZipArchive zip, string entryPath, Stream content)
        {
            using (Stream entryStream = zip.CreateEntry(entryPath).Open())
            {
                content.CopyTo(entryStream);
            }
        }
    }
}
