using RenriRix.Exceptions;

namespace RenriRix.Data.Config
{
    /// <summary>
    /// The state of configuration loading: the error of the last load that failed, cleared by a
    /// successful one.
    /// </summary>
    public class LoaderConfig
    {
        public MCCException LastConfigLoadMCCError { get; set; }
    }
}
