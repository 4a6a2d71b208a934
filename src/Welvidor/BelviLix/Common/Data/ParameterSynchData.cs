using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// One parameter to synchronize: the reference it is stored under and the Revit parameter that
    /// holds the master value; for groups, the device count or the summed value to write instead.
    /// </summary>
    public class ParameterSynchData
    {
        private double m_groupSumValue;

        public ParameterSynchData(ParameterReference target, Autodesk.Revit.DB.Parameter data)
        {
            Target = target;
            Data = data;
        }

        public ParameterReference Target { get; private set; }

        public object Data { get; private set; }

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
