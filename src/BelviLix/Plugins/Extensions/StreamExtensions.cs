using System;
using System.IO;

namespace BelviLix.Plugins.Extensions
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Writes the whole stream to the file; false when that fails.
        /// </summary>
        public static bool WriteToFile(this Stream stream, string path)
        {
            try
            {
                stream.Position = 0;
                using FileStream file = File.Create(path);
                stream.CopyTo(file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
