/*
 * Pairs a target parameter name with a relationship type. Three boolean properties group the
 * types, so callers can test for a kind of relationship without comparing enum values themselves.
 */
using Welvidor.BelviLix.Common.Utility.IO;
using System;

namespace Welvidor.BelviLix.Common.Data.Parameters
{
    public class EcodialParameterRelationship
    {
        public EcodialParameterRelationship(string target, RelationshipType type)
        {
            TargetParameter = target;
            Type = type;
        }

        public string TargetParameter { get; set; }
        public RelationshipType Type { get; set; }
        /// <summary>
        /// True for both DataOverride and DefaultDataOverride, so callers handle the two kinds the
        /// same way.
        /// </summary>
        public bool IsDataOverride
        {
            get
            {
                return Type == RelationshipType.DefaultDataOverride || Type == RelationshipType.DataOverride;
            }
        }
        public bool IsInstallationMethodUpdate
        {
            get
            {
                return Type == RelationshipType.InstallationMethodUpdate;
            }
        }
        public bool IsProductSelection
        {
            get
            {
                return Type == RelationshipType.ProductSelection;
            }
        }
    }
}
