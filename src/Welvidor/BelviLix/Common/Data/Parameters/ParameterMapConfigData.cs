/*
 * Bundles a parameter map with the local and remote parameter domains that it maps between.
 */
using System.Xml.Serialization;
using Welvidor.BelviLix.Common.Data.Serialization;

namespace Welvidor.BelviLix.Common.Data.Parameters
{
    public class ParameterMapConfigData
    {
        public ParameterMap Mapping { get; set; }
        public ParameterDomain LocalDomain { get; set; }
        public ParameterDomain RemoteDomain { get; set; }
    }
}
