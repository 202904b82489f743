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
        /// count, is the only completion signal.
        /// </summary>
        public static async void DownloadFileAsyc(string remoteFilepath, string localFilepath, Action<int> taskStatus)
        {
            await Task.Run(() =>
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

                taskStatus(newFileBytes.Length);
            });
        }
    }
}
