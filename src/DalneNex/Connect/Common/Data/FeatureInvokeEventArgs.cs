using DalneNex.Connect.Common.Interfaces;
using RenriRix.Data;
using System;
using System.Linq;

namespace DalneNex.Connect.Common.Data
{
    /// <summary>
    /// Arguments for feature OnFeatureInvokeEnd event - send on every pre/main/post ended ecexution and provide data
    /// about current step, current status
    /// </summary>
    public class FeatureInvokeEventArgs : EventArgs
    {
        /// <summary>
        /// Public property returning current status of invoked feature
        /// </summary>
        public FeatureStatus Status { get; private set; }

        /// <summary>
        /// Public property returning current step witch triggered end of invoked feature
        /// </summary>
        public FeatureStep Step { get; private set; }

        /// <summary>
        /// Special property which returns true only if it is final execution - this means all steps have
        /// ended with success or one of the steps failed
        /// </summary>
        public bool IsFinal => Status == FeatureStatus.Failed || Step == FeatureStep.PostOperationEnded && Status == FeatureStatus.Successful;

        /// <summary>
        /// Optional main operation switch infomration if SWITCH state was triggered
        /// </summary>
        public OperationSwitchInfo SwitchInfo { get; private set; }

        /// <summary>
        /// Optional related feature data from which switch has been initiated (from -> to)
        /// </summary>
        public FeatureData SwitchedFromInfo { get; set; }

        /// <summary>
        /// Optional additional parameters applied if switch is applied
        /// </summary>
        public object[] Parameters { get; private set; }

        /// <summary>
        /// Constructor param invoked by IConnectFeature interface feature (selected object, optional feature switch info)
        /// </summary>
        public FeatureInvokeEventArgs(FeatureStep step, FeatureStatus status, params object[] parameters)
            : this(step, status, null, parameters)
        {
        }

        /// <summary>
        /// Constructor param invoked by IConnectFeature interface feature (selected object, optional feature switch info)
        /// </summary>
        public FeatureInvokeEventArgs(FeatureStep step, FeatureStatus status, OperationSwitchInfo switchInfo, params object[] parameters)
        {
            // Parameters is the params array as passed; with no extra arguments it is an empty
            // array, not null.
            Status = status;
            Step = step;
            SwitchInfo = switchInfo;
            Parameters = parameters;
        }
    }
}
