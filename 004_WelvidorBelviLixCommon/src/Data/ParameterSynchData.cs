using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix.Common.Data
{
    /// <summary>
    /// One parameter to synchronize: the reference it is stored under and the Revit parameter that
    /// holds the master value.
    /// </summary>
    public class ParameterSynchData
    {
        public ParameterSynchData(ParameterReference target, Autodesk.Revit.DB.Parameter data)
        {
            Target = target;
            Data = data;
        }

        public ParameterReference Target { get; private set; }

        public object Data { get; private set; }
    }
}
