using System;
using System.IO;

namespace RenriRix.Data.Config
{
    /// <summary>
    /// The controller's folders: logs go to a folder of the running version under ProgramData.
    /// </summary>
    public class PathConfig
    {
        public string LogsPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ConfigManager.Runtime?.TempDirName ?? "RenriRix", "Logs");

        public bool TryEnsureDirectoryPath(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(ex);
                return false;
            }
        }
    }
}
