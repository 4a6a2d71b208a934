namespace Welvidor.BelviLix.Common.Project
{
    /// <summary>
    /// A reference to a project's dataset: a dataset file, named by its path, or a dataset in the
    /// other store, which needs no identifier.
    /// </summary>
    public class DatasetReference
    {
        public DatasetReference(bool isFileBased, string identifier)
        {
            IsFileBased = isFileBased;
            Identifier = identifier;
        }

        public bool IsFileBased { get; }

        /// <summary>The dataset file's path; empty for a dataset that is not file based.</summary>
        public string Identifier { get; }
    }
}
