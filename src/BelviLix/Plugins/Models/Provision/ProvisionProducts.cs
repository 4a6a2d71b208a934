using System.Collections.Generic;

namespace BelviLix.Plugins.Models.Provision
{
    /// <summary>
    /// The products of an insert (the selection tool's custom data, a JSON list), the family files
    /// they are placed from, and which product field fills which Revit parameter.
    /// </summary>
    public class ProvisionProducts : List<ProvisionProduct>
    {
        public List<FamilyInfo> FamilyInfo { get; set; } = new List<FamilyInfo>();

        /// <summary>
        /// Product field name to Revit parameter name.
        /// </summary>
        public Dictionary<string, string> ParameterNames { get; set; } = new Dictionary<string, string>();
    }
}
