namespace RenriRix.Enums
{
    /// <summary>
    /// Where a product is on its way from download to insert.
    /// </summary>
    public enum InsertState
    {
        NotStarted,
        Downloading,
        Downloaded,
        DownloadFailed,
        DownloadCancelled,
        Finalized,
        Inserting,
        Inserted,
        InsertFailed,
        InsertCancelled
    }
}
