/*
 * Streams a file from disk as a download and throws KernelNotFoundException when the path does not
 * exist. The class derives from ControllerBase, whose File helper builds the result.
 */
using Kernel.Domain.Exceptions;
using Kernel.Domain.Utilities;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Utilities
{
    public class IFileUtility : ControllerBase
    {
        public FileResult DownloadFile(string file, string path, string mime)
        {
            if (!System.IO.File.Exists(path))
            {
                throw new KernelNotFoundException();
            }

            var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, FileOptions.None);
            // The current time in milliseconds is put before file, so 12345 and "a.pdf" give
            // "12345a.pdf".
            string downloadName = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond + file;

            FileResult fileResult = File(fileStream, mime, downloadName);
            return fileResult;
        }
    }
}
