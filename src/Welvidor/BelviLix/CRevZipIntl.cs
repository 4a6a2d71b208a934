/*
 * Small helpers for zip handling built on Ionic.Zip: one converts entry paths to the platform's
 * primary separator, two turn a file's or stream's byte length into a decimal string, and a holder
 * wraps one ZipFile and reports whether it is set. The size helpers do not throw: a null or empty
 * input and any failure while reading the length both give an empty string.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Ionic.Zip;


namespace Welvidor.BelviLix
{
    static partial class CRevZipIntl
    {
        /// <summary>
        /// With normalize set, replaces every alternate directory separator with the primary one.
        /// Example: on Windows "a/b/c.txt" becomes "a\b\c.txt"; where both separators are "/",
        /// nothing changes. Null or empty input, and normalize false, return the input as it is.
        /// </summary>
        public static string makeArchiveFileName(string file, [MarshalAs(UnmanagedType.U1)] bool normalize)
        {
            string result;
            string sMCRevEntryName = null;
            if (string.IsNullOrEmpty(file))
            {
                result = file;
            }
            else if (!normalize)
            {
                result = file;
            }
            else
            {
                sMCRevEntryName = file.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                result = sMCRevEntryName;
            }
            return result;
        }
        /// <summary>
        /// Reads the length in bytes through FileInfo. A missing file, a directory path or an
        /// access error throws inside the try and gives "". Example: a 2048-byte file gives "2048".
        /// </summary>
        public static string fileSizeToStr(string file)
        {
            string result;
            string sMCREV_FileSize = null;
            FileInfo fInfo = null;
            if (string.IsNullOrEmpty(file))
            {
                result = string.Empty;
            }
            else
            {
                sMCREV_FileSize = null;
                try
                {
                    fInfo = new FileInfo(file);
                    long lMCRevLength = fInfo.Length;
                    sMCREV_FileSize = lMCRevLength.ToString();
                }
                catch (Exception)
                {
                    return string.Empty;
                }
                if (sMCREV_FileSize == null)
                {
                    result = string.Empty;
                }
                else
                {
                    result = sMCREV_FileSize;
                }
            }
            return result;
        }
        /// <summary>
        /// Uses Stream.Length, so a non-seekable stream (NotSupportedException) or a disposed one
        /// (ObjectDisposedException) gives "". The stream position is left unchanged.
        /// </summary>
        public static string streamSizeToStr(Stream file)
        {
            string result;
            string sMCREV_FileSize = null;
            if (file == null)
            {
                result = string.Empty;
            }
            else
            {
                sMCREV_FileSize = null;
                try
                {
                    long lMCRevLength = file.Length;
                    sMCREV_FileSize = lMCRevLength.ToString();
                }
                catch (Exception)
                {
                    return string.Empty;
                }
                if (sMCREV_FileSize == null)
                {
                    result = string.Empty;
                }
                else
                {
                    result = sMCREV_FileSize;
                }
            }
            return result;
        }
    }
    /// <summary>
    /// isValid checks only that a ZipFile is held, not whether the archive can be read.
    /// </summary>
    public class CRevZipHandle
    {
        public ZipFile file
        {
            get
            {
                ZipFile zipFile = m_file;
                return zipFile;
            }
            set
            {
                m_file = value;
            }
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public bool isValid()
        {
            bool result;
            if (m_file == null)
            {
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Stores the given ZipFile reference; null is allowed and makes isValid return false.
        /// </summary>
        public CRevZipHandle(ZipFile file)
        {
            m_file = file;
        }
        public CRevZipHandle()
        {
            m_file = null;
        }
        protected ZipFile m_file;
    }
}
