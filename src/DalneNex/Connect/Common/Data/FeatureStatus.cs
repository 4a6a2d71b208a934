namespace DalneNex.Connect.Common.Data
{
    /// <summary>
    /// Feature status for error handling
    /// </summary>
    public enum FeatureStatus
    {
        /// <summary>
        /// Status is read together with FeatureStep; FeatureInvokeEventArgs.IsFinal treats Failed
        /// as final at any step.
        /// </summary>
        Unknown,
        Successful,
        Failed,
        Switch,
    }

    /// <summary>
    /// Feature step for error handling
    /// </summary>
    public enum FeatureStep
    {
        /// <summary>
        /// Steps run in declared order; only Successful at PostOperationEnded completes a feature.
        /// </summary>
        Unknown,
        NewInvoke,
        PreOperationEnded,
        OperationEnded,
        PostOperationEnded
    }
}
