using Welvidor.RevitAPI.Parameter;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// A parameter to synchronise: the target parameter's identifier, the source (a Revit
    /// Parameter) and, for groups, the device count or the summed value to write instead.
    /// </summary>
    public class ParameterSynchData
    {
        private double m_groupSumValue;

        public ParameterSynchData(IParameterIdentifier target, object data)
        {
            Target = target;
            Data = data;
        }

        public IParameterIdentifier Target { get; }

        public object Data { get; }

        public bool HasGroupDeviceCount { get; set; }

        public int GroupDeviceCount { get; set; }

        public bool HasGroupSumValue { get; private set; }

        /// <summary>
        /// Setting the sum marks it as there to write.
        /// </summary>
        public double GroupSumValue
        {
            get { return m_groupSumValue; }
            set
            {
                m_groupSumValue = value;
                HasGroupSumValue = true;
            }
        }
    }
}
