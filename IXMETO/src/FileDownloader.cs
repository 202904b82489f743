using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace IXMETO
{
    public static class FileDownloader
    {
        /// <summary>
        /// Callers cannot await this; taskStatus, invoked on a thread-pool thread with the byte
        /// count (0 when the download or the write failed), is the only completion signal.
        /// </summary>
        public static async void DownloadFileAsyc(string remoteFilepath, string localFilepath, Action<int> taskStatus)
        {
            await Task.Run(() =>
            {
                int length = 0;
                try
                {
                    // Create new client to download file
                    WebClient client = new WebClient();

                    // Download the bytes into memory
                    byte[] newFileBytes = client.DownloadData(remoteFilepath);

                    // localFilepath is relative to the data folder and may include subfolders.
                    string localFullPath = Path.Combine(Utils.GetDataFolder(false), localFilepath);

                    // Check if output directory needs to be created
                    Directory.CreateDirectory(Path.GetDirectoryName(localFullPath));

                    // Write the byte array to disk
                    File.WriteAllBytes(localFullPath, newFileBytes);
                    length = newFileBytes.Length;
                }
                catch (Exception)
                {
                    // A download or write that fails counts 0 bytes, so the callback still runs
                    // and the caller goes on with the local copy, if there is one.
                }

                taskStatus(length);
            });
        }
    }
}
