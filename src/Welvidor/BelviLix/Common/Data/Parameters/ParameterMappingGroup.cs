/*
 * Describes how values move from a source set to a target set for a list of categories, with flags
 * for summing or copying group values. All the constructors chain down to the internal
 * parameterless one, so Categories is never null after construction.
 */
using System.Collections.Generic;

namespace Welvidor.BelviLix.Common.Data.Parameters
{
    public class ParameterMappingGroup
    {
        /// <summary>
        /// A null categories list leaves Categories empty. AddRange copies the values, so later
        /// changes to the caller's list do not reach this group.
        /// </summary>
        public ParameterMappingGroup(int source, int target, List<long> categories, bool sumGroupValue, bool copyGroupValue)
            : this()
        {
            SourceSet = source;
            TargetSet = target;
            if (categories != null)
                Categories.AddRange(categories);
            SumGroupValue = sumGroupValue;
            CopyGroupValue = copyGroupValue;
        }
        /// <summary>
        /// Chains through the list constructor with null and then adds the one category. Example:
        /// category 5 gives Categories [5].
        /// </summary>
        public ParameterMappingGroup(int source, int target, long category, bool sumGroupValue, bool copyGroupValue)
            : this(source, target, null, sumGroupValue, copyGroupValue)
        {
            Categories.Add(category);
        }
        internal ParameterMappingGroup()
        {
            Categories = new List<long>();
        }
        public int SourceSet { get; set; }
        public int TargetSet { get; set; }
        public List<long> Categories { get; set; }
        public bool SumGroupValue { get; set; }
        public bool CopyGroupValue { get; set; }
    }
}
