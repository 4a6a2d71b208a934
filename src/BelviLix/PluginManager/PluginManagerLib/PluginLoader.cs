using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace BelviLix.PluginManager.PluginManagerLib
{
    /// <summary>
    /// Runs a downloaded installer (msi, exe) or unpacks a zip beside it, then loads the plugin's assembly
    /// from where it was installed.
    /// </summary>
    public class PluginLoader
    {
        private string installFolder;

        /// <summary>The installer's exit code; a zip that unpacks is ERROR_SUCCESS.</summary>
        public ErrorCodes InstallPlugin(string installerFile)
        {
            var extension = Path.GetExtension(installerFile).ToLowerInvariant();
            if (extension == ".zip")
            {
                installFolder = Path.Combine(Path.GetDirectoryName(installerFile), Path.GetFileNameWithoutExtension(installerFile));
                ZipFile.ExtractToDirectory(installerFile, installFolder);
                return ErrorCodes.ERROR_SUCCESS;
            }

            installFolder = Path.GetDirectoryName(installerFile);
            var startInfo = extension == ".msi"
                ? new ProcessStartInfo("msiexec.exe", "/i \"" + installerFile + "\"")
                : new ProcessStartInfo(installerFile);
            using (var process = Process.Start(startInfo))
            {
                process.WaitForExit();
                return (ErrorCodes)process.ExitCode;
            }
        }

        /// <summary>Loads pluginName.dll from the last install; false when it is not there.</summary>
        public bool LoadPlugin(string pluginName, PluginStatus status)
        {
            var assemblyFile = installFolder == null
                ? null
                : Directory.GetFiles(installFolder, pluginName + ".dll", SearchOption.AllDirectories).FirstOrDefault();
            if (assemblyFile == null)
                return false;

            Assembly.LoadFrom(assemblyFile);
            return true;
        }
    }
}
