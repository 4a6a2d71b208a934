namespace Welvidor.BelviLix.Common.Project
{
    /// <summary>
    /// Where a project's dataset is: a dataset file (IsFileBased, Identifier is the file's path) or
    /// the other store (Identifier empty).
    /// </summary>
    public class DatasetReference
    {
        public DatasetReference(bool isFileBased, string identifier)
        {
            IsFileBased = isFileBased;
            Identifier = identifier;
        }

        public bool IsFileBased { get; protected set; }

        public string Identifier { get; protected set; }
    }
}
