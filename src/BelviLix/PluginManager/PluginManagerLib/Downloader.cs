using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using Microsoft.PluginUpdater;

namespace BelviLix.PluginManager.PluginManagerLib
{
    /// <summary>Downloads an installer into a folder, telling the listener the bytes received so far.</summary>
    public class Downloader
    {
        public IDownloadProgressListener ProgressListener { get; set; }

        /// <summary>The error of the last failed download (or install step), for the result dialog.</summary>
        public string LastError { get; set; } = string.Empty;

        /// <summary>False with LastError set when the download fails; unzip extracts a zip beside it.</summary>
        public bool Download(PluginLocalizInstallPack installPack, string folder, bool unzip)
        {
            try
            {
                var file = Path.Combine(folder, installPack.FileName);
                var request = WebRequest.Create(installPack.URL);
                using (var response = request.GetResponse())
                using (var source = response.GetResponseStream())
                using (var target = File.Create(file))
                {
                    var buffer = new byte[81920];
                    long received = 0;
                    int read;
                    while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        target.Write(buffer, 0, read);
                        received += read;
                        ProgressListener?.CurrentProgressStatus(received);
                    }
                }

                if (unzip && Path.GetExtension(file).Equals(".zip", StringComparison.OrdinalIgnoreCase))
                    ZipFile.ExtractToDirectory(file, Path.Combine(folder, Path.GetFileNameWithoutExtension(file)));

                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
    }
}
