using System.IO;

namespace DalneNex.Connect.Common
{
    public static class GenericUtils
    {
        /// <summary>
        /// The manufacturer's folder for selection tool files, under the user's temp folder (made
        /// when missing).
        /// </summary>
        public static string GetSelectionToolTempPath(string manufacturerName)
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "SelectionTool", manufacturerName)).FullName;
        }
    }
}
