/*
 * Wraps a managed string together with a native wide-string copy, and gathers static helpers for
 * paths, file names, resource lookups, numbered names and delimited text. Every constructor first
 * sets text and then builds the native copy from it through XCWsz_Implicit_from_Cs. The pointer to
 * that copy is kept in m_CWszString and released by releaseNativeString when Dispose() is called.
 * The static helpers use no instance state; only the two replaceIllegal wrappers read and rewrite
 * text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix
{
    // qt2cs: QString in Revit 2015 needs to be replaced with string
    public partial class CRevString :IDisposable
    {
        private string m_text;

        /// <summary>
        /// The native copy is made after text is assigned, so it mirrors the argument at
        /// construction.
        /// </summary>
        unsafe public CRevString(string str) { text = str; m_CWszString = XCWsz_Implicit_from_Cs(text); GC.KeepAlive(this); }
        /// <summary>
        /// Converts the native array's value to a managed string first, then builds the native copy
        /// from that string.
        /// </summary>
        unsafe public CRevString(CWszArray cwszArray) { text = XValueArrayToCs(cwszArray); m_CWszString = XCWsz_Implicit_from_Cs(text); GC.KeepAlive(this); }


        public string text { get { return m_text; } set { m_text = value; } }

        // qt2cs: default contructors gives null, need to be replaced with empty string. Default parameter is used so that QString may be implicitly typecasted
        public unsafe CRevString(string s, bool def)
        {
            // def is ignored; a null s becomes empty text, so text is never null after this
            // constructor.
            if (s == null)
            {
                text = string.Empty;
            }
            else
            {
                text = s;
            }
            m_CWszString = XCWsz_Implicit_from_Cs(text);
            GC.KeepAlive(this);
        }
        public unsafe CRevString()
        { 
            text = string.Empty;
            m_CWszString = XCWsz_Implicit_from_Cs(text);
            GC.KeepAlive(this); 
        }



        /// <summary>
        /// The finalizer passes false, and Dispose(bool) releases the native string only when
        /// disposing is true, so the release happens through Dispose().
        /// </summary>
        ~CRevString()
        {
            Dispose(false);
        }

        /// <summary>
        /// Frees the native copy through XCWsz_Dealloc_to_Desturctor, but only when a pointer is
        /// held.
        /// </summary>
        unsafe void releaseNativeString()
        {
            if (m_CWszString != null)
            {
                CWsz* nativeString = m_CWszString;
                if (nativeString != null)
                {
                    XCWsz_Dealloc_to_Desturctor(nativeString);
                }
            }
            GC.KeepAlive(this);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                releaseNativeString();
            }
        }

        // qt2cs: Added Dispose so that memory allocated in XCWsz_Implicit_from_Cs is freed
        public void Dispose()
        {
            // Pass true in dispose method to manage clean up of managed and unmanaged resources.
            Dispose(true);
            // If the destructor exists, remove it because all the tidy up is done in Dispose(bool).
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Implicit conversion of QString to string
        /// </summary>
        /// <param name="qstr">QString to typecast</param>
        static public implicit operator string(CRevString qstr) { return qstr.text; }

        /// <summary>
        /// Replaces text only and returns the new value, as an assignment expression would.
        /// </summary>
        public string op_Assign(string str) { text = str; 
            return text; 
        }

        /// <summary>
        /// Native copy made by each constructor; this instance owns it and releases it in
        /// releaseNativeString.
        /// </summary>
        unsafe CWsz* m_CWszString;

        #region Helper functions
        // Helper functions

        public static string nameFromPath(string filePath)
        {
            // Drops the directory and the last extension, e.g. C:\a\b.rfa gives b.
            string name = Path.GetFileNameWithoutExtension(filePath);
            return name;
        }

        /// <summary>
        /// Keeps the last subFoldersCount folder names, plus the file name when the path ends with
        /// one, joined by backslashes. Trace for C:\a\b\c\file.txt with 2: the split gives [C:, a,
        /// b, c, file.txt] and index starts at 3. The loop prepends \c and then \b, the file is
        /// appended as \file.txt, and removing the leading backslash leaves b\c\file.txt.
        /// </summary>
        public static string relativePathFromPath(string originalPath, int subFoldersCount)
        {
            System.Text.StringBuilder sb = null;
            int index = 0;
            bool containsFile = false;
            sb = new System.Text.StringBuilder();
            containsFile = true;
            var fileName = Path.GetFileName(originalPath);

            if (fileName == string.Empty)
                containsFile = false;

            var splittedPath = originalPath.Split(new char[] { '\\' });
            int subfoldercount = 1;
            // Skips the last split piece when it is a file name or the empty piece after a
            // trailing backslash, e.g. C:\a\b\ with 1 gives b.
            if (containsFile == true || originalPath.EndsWith("\\"))
                subfoldercount = 2;

            index = splittedPath.Length - subfoldercount;
            while (index >= 0 && subFoldersCount > 0)
            {
                sb.Insert(0, splittedPath[index]);
                sb.Insert(0, "\\");
                index--;
                --subFoldersCount;
            }

            if (containsFile)
            {
                sb.Append("\\");
                sb.Append(splittedPath[splittedPath.Length - 1]);
            }

            // Drops the backslash the loop put in front of the first folder.
            sb.Remove(0, 1);
            return sb.ToString();
        }

        /// <summary>
        /// Runs the static overload of the same name on text, stores the result back into text and
        /// returns it.
        /// </summary>
        unsafe public string replaceIllegalRfaCharacters()
        { text = replaceIllegalRfaCharacters(text); GC.KeepAlive(this); return text; }

        /// <summary>
        /// Same pattern as above: the static overload's result replaces text and is returned.
        /// </summary>
        unsafe public string replaceIllegalRevitCharacters()
        { text = replaceIllegalRevitCharacters(text); GC.KeepAlive(this); return text; }


        /// <summary>
        /// Removes, rather than replaces, every character that .NET reports as invalid in file
        /// names or paths on the current platform, e.g. a&lt;b&gt;.rfa becomes ab.rfa on Windows.
        /// Regex.Escape keeps characters such as the backslash literal inside the character class.
        /// </summary>
        public static string removeIllegalFileNameChars(string fileName)
        {
            string reservedChars = null;
            System.Text.RegularExpressions.Regex regex = null;
            string fileNameWithoutReservedChars = null;

            regex = null;
            fileNameWithoutReservedChars = null;
            reservedChars = new string(System.IO.Path.GetInvalidFileNameChars()) + new string(System.IO.Path.GetInvalidPathChars()); // characters reserved by the file system, these are removed
            regex = new System.Text.RegularExpressions.Regex(string.Format("[{0}]", System.Text.RegularExpressions.Regex.Escape(reservedChars)));

            fileNameWithoutReservedChars = regex.Replace(fileName, string.Empty);
            return fileNameWithoutReservedChars;
        }
        public static string removeCarriageReturn(string inputString)
        {
            string str = null;
            // Only \r is removed, so \r\n line breaks become \n.
            str = inputString.Replace("\r", string.Empty);
            return str;
        }

        unsafe public static List<string> CWszArrayToStringList(CWszArray* arr)
        {
            int i = 0;
            List<string> strList = null;
            strList = new List<string>();

            // XValueArrayLength is re-read on each pass, and the entries come out in index order.
            for (i = 0; i < XValueArrayLength(arr); ++i)
            {
                strList.Add(XValueArrayGetString(arr, i));
            }

            return strList;
        }


        /// <summary>
        /// Every caller goes through the same fixed id, with strDefault passed as the second
        /// argument to localStr.
        /// </summary>
        public static string localStr_TODO_LOCALIZE(string strDefault)
        {
            string s = localStr(182, strDefault);
            return s;
        }

        /// <summary>
        /// Fills the caller's native buffer from the resource table; the success flag from
        /// getResourceString is dropped here.
        /// </summary>
        unsafe public static void getResourceStr(int txtId, CWsz* text)
        {
            getResourceString(txtId, text);
        }

        unsafe static string resourceStrByQbaseId(int qbId)
        {
            string qStr = null;
            string txtRefKey = null;
            qStr = null;
            // The key is QBASE_ plus the id zero-padded to six digits, e.g. 42 gives QBASE_000042.
            // A missing resource returns null before the prefix step.
            txtRefKey = "QBASE_" + qbId.ToString("D6");
            qStr = PmResources.PmResources.getResText(txtRefKey);
            if (qStr == null)
                return qStr;

            // When XUpdateFromQbase is non-zero, the text is prefixed with the id padded to five
            // digits, e.g. "00042 text".
            if (XUpdateFromQbase != 0)
            {
                qStr = string.Format("{0} {1}", qbId.ToString("D5"), qStr);
            }
            return qStr;
        }


        /// <summary>
        /// Copies defaultText into text when the lookup reports failure.
        /// </summary>
        unsafe public static void getResourceStr(int txtId, CWsz* text, CWsz* defaultText)
        {
            if (!getResourceString(txtId, text))
            {
                XCWszCopyConstructor(text, defaultText);
            }
        }



        /// <summary>
        /// Increments a trailing run of digits and keeps its width: Wall09 gives Wall10, and Wall99
        /// gives Wall100. An all-digit string such as 123 gives 124, because numMarker stays 0. A
        /// string without trailing digits, an empty string or null comes back unchanged.
        /// </summary>
        unsafe public static string increaseNumberEndOfStr(string stringWithNumber)
        {
            int numMarker;
            string formatStr;
            string numbersEnd;
            string numRep;

            if (string.IsNullOrEmpty(stringWithNumber))
            {
                return stringWithNumber;
            }

            numMarker = 0;
            // Scans back to the last non-digit; numMarker ends one past it, which is where the
            // digit run starts.
            for (int index = stringWithNumber.Length - 1; index >= 0; --index)
            {
                if (false == Char.IsNumber(stringWithNumber[index]))
                {
                    numMarker = index;
                    ++numMarker;
                    break;
                }

            }
            formatStr = "D";

            if (numMarker != stringWithNumber.Length)
            {
                numbersEnd = stringWithNumber.Substring(numMarker);
                // "D" plus the run length pads the new number to the old width, e.g. D2 for 09.
                formatStr += numbersEnd.Length;
                int number = 0;
                int.TryParse(numbersEnd, out number);
                number += 1;
                numRep = stringWithNumber.Substring(0, numMarker);
                numRep += number.ToString(formatStr);
                return numRep;
            }
            else
            { 
                return stringWithNumber; 
            }
        }

        /// <summary>
        /// Returns the text between the first delimiter and its closing partner, where a doubled
        /// delimiter after the first character counts as part of the text. Traces: a|b|c gives b,
        /// and a||b gives the empty string. a|x||y| gives x||y, because the adjacent pair at 3 and
        /// 4 raises the count to 3, so the search goes on to 6. A string with no delimiter gives
        /// null.
        /// </summary>
        public static string parseBetweenDelimeter(string parseString,[MarshalAs(UnmanagedType.U2)] char delimeter)
        {

            int indexOfDelimeter = parseString.IndexOf(delimeter);
            if (indexOfDelimeter == -1)
            {
                return null;
            }

            int indexOfDelimeter2;
            int indexOfDelimeter3 = -1;

            int indexOfTwoCosecutiveMarkers;

            int countOfDelimeters = 1;
            int start = indexOfDelimeter + 1;

            while (true)
            {

                indexOfDelimeter2 = parseString.IndexOf(delimeter, start);

                if (indexOfDelimeter2 != -1)
                {
                    ++countOfDelimeters;
                }

                start = indexOfDelimeter2 + 1;
                // Looks one step past the delimiter just found, to detect a doubled delimiter.
                indexOfTwoCosecutiveMarkers = parseString.IndexOf(delimeter, start);

                // handle already parsed two concecutive markers
                if (indexOfTwoCosecutiveMarkers != -1)
                {
                    if (Math.Abs(indexOfTwoCosecutiveMarkers - indexOfDelimeter2) == 1)
                    {
                        ++countOfDelimeters;
                    }
                }

                // No further delimiter lies ahead, so the loop stops; indexOfDelimeter3 stays -1
                // and null is returned.
                if (indexOfDelimeter2 == -1 && indexOfTwoCosecutiveMarkers == -1)
                    break;

                // An even count means the opening delimiter has found its closing one.
                if (countOfDelimeters % 2 == 0)
                {
                    indexOfDelimeter3 = indexOfDelimeter2;
                    break;
                }

                start = start + 1;
            }

            string returnString = null;
            if (indexOfDelimeter != -1 && indexOfDelimeter3 != -1)
            {
                returnString = parseString.Substring(indexOfDelimeter + 1, indexOfDelimeter3 - indexOfDelimeter - 1);
            }
            return returnString;
        }

        #endregion
    }
}
