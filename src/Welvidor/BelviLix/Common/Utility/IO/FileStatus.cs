namespace Welvidor.BelviLix.Common.Utility.IO
{
    /// <summary>
    /// Specifies file status, as a result of read/write operation.
    /// If files are readonly or locked, this will be indicated.
    /// </summary>
    public enum FileStatus
    {
        /// <summary> Read operation succeed or write operation succeed </summary>
        Success = 0,

        /// <summary> File is accessible for read but not for write </summary>
        ReadOnly = 1,

        /// <summary> File or directory is locked for file operations </summary>
        Locked = 2,

        /// <summary> As recent by some reason or account has no read/write permissions </summary>
        AccesNotAuthorized = 3,

        /// <summary> File location does not exist or inaccessible, or proper junction is not found </summary>
        LocationInaccessible = 4,

        /// <summary> Status is not known, i.e. previous file operation was not performed or is does not indicate status </summary>
        Unknown = 5,
    }
}
