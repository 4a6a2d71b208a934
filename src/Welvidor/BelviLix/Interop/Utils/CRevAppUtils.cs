using System;
using System.Linq;

namespace Welvidor.BelviLix.Interop.Utils
{
    public class CRevAppUtils
    {
        /// <summary>
        /// Returns content folder of the BelviLix.
        /// </summary>
        public static unsafe string contentFolder()
        {
            // Copies the native null-terminated text into a managed string.
            string folder = new String(MrvApplication.GetSystemRoot());

            return folder;
        }

        /// <summary>
        /// Returns application data folder. The path will be something like C:\Users\user\AppData\Local\Welvidor Oy\BelviLix-RS\2019
        /// </summary>
        public static unsafe string applicationDataFolder()
        {
            string folder = null;
            // Joins the local application data folder, a fixed vendor subfolder and the
            // application id. The result is not checked for existence.
            folder = string.Format(@"{0}\Welvidor Oy\BelviLix-RS\{1}", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), new String(MrvApplication.GetAppid()));

            return folder;
        }

        /// <summary>
        /// Remove application code from an application identifier. Bim-app-id is like <appCode>-<version>.
        /// </summary>
        public static unsafe string excludeAppCode()
        {
            string appId = new String(MrvApplication.ExcludeAppCode());

            return appId;
        }

        /// <summary>
        /// Read version number 
        /// </summary>
        public static unsafe string versionNumberString()
        {
            // The short version number is returned as a plain decimal string.
            short version = MrvApplication.VersionNumber(MrvApplication.GetBimAppid());

            return version.ToString();
        }

        /// <summary>
        /// Return the batch file path from active project configuration.
        /// </summary>
        public static unsafe string batchConfigurationPath()
        {
            string path = null;
            path = new String(CActiveProject.GetBatchPath(CActiveProject.GetConfiguration(CActiveProject.GetActive())));
            // A null or empty project path falls back to the default batch configuration file
            // under the content folder.
            if (string.IsNullOrEmpty(path))
            {
                path = CRevAppUtils.contentFolder() + @"\Configurations\batchConfigurations.xml";
            }
            return path;
        }
    }
}
