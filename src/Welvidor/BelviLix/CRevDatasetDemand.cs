namespace Welvidor.BelviLix
{
    /// <summary>
    /// Specifies if a loaded dataset is needed.
    /// </summary>
    public partial class CRevDatasetDemand : CRevIgnorableDemand
    {
        public CRevDatasetDemand()
        {
            isDatasetNeeded = false;
            canBeIgnored = false;
            useSilentMode = false;
        }

        /// <summary>
        /// The outer decorator forwards canBeIgnored and useSilentMode to this instance, so flags
        /// set later on the returned object still apply.
        /// </summary>
        public static Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand create(bool isNeeded, bool canBeIgnored)
        {
            CRevDatasetDemand op = new CRevDatasetDemand();
            op.isDatasetNeeded = isNeeded;
            op.canBeIgnored = canBeIgnored;

            Welvidor.BelviLix.Interfaces.IRevEnvironmentDemand op2 =
                new CRevTransactionDemandDecorator(op, CRevString.localStr(21004, "Dataset"));
            return op2;
        }

        /// <summary>
        /// True if dataset needs to be loaded.
        /// </summary>
        public bool isDatasetNeeded { get; set; }
    }
}
