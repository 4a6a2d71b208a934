using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Welvidor.BelviLix.Command.Batch
{
    /// <summary>
    /// Knows the batchable features of the add-in: every class that declares a BatchableCommand
    /// attribute, found once in this assembly.
    /// </summary>
    public static class BatchInfoHost
    {
        private static List<BatchCommandFeatureRef> featureRefs;

        private static List<BatchCommandFeatureRef> FeatureRefs
        {
            get
            {
                if (featureRefs == null)
                {
                    featureRefs = typeof(BatchInfoHost).Assembly.GetTypes()
                        .Select(t => new { Type = t, Attr = t.GetCustomAttribute<BatchableCommandAttribute>(false) })
                        .Where(ta => ta.Attr != null)
                        .Select(ta => new BatchCommandFeatureRef(ta.Attr.GlobalId, ta.Attr.CommandId, ta.Type))
                        .ToList();
                }
                return featureRefs;
            }
        }

        /// <summary>
        /// The feature of the command's global id; an empty reference when none has it.
        /// </summary>
        public static BatchCommandFeatureRef FeatureRefOf(BatchCommand command)
        {
            return FeatureRefs.FirstOrDefault(fr => fr.GlobalId == command.GlobalId);
        }
    }
}
