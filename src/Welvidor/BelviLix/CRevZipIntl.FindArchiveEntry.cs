using Ionic.Zip;

namespace Welvidor.BelviLix
{
    static partial class CRevZipIntl
    {
        /// <summary>
        /// The archive's entry of the file (its name made as makeArchiveFileName makes it); null when
        /// the archive has no such entry.
        /// </summary>
        public static ZipEntry findArchiveEntry(ZipFile archive, string file, bool normalize)
        {
            if (archive == null || string.IsNullOrEmpty(file))
                return null;
            return archive[makeArchiveFileName(file, normalize)];
        }
    }
}
