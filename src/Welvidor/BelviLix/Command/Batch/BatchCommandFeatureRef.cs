/*
 * Describes a feature that can run in batch: a global id, an internal command id and the
 * implementing type. The constructor requires that type to implement IBatchFeature.
 * FetchOptionsInfo reads the BatchableCommandAttribute from the type, including inherited ones,
 * into the serializable BatchOptionsInfo. CreateFeatureInstance builds the feature through the
 * type's public parameterless constructor.
 */
using System;
using System.Runtime.Serialization;
using Welvidor.BelviLix.Features.Common;

namespace Welvidor.BelviLix.Command.Batch
{
    public struct BatchCommandFeatureRef
    {
        public BatchCommandFeatureRef(Guid gid, CommandId cid, Type imp)
        {
            // A null type also fails here, because IsAssignableFrom returns false for null.
            if (!typeof(IBatchFeature).IsAssignableFrom(imp))
            {
                throw new InvalidOperationException("Type that is marked to support batch process must implement IBatchFeature.");
            }

            GlobalId = gid;
            InternalId = cid;
            FeatureImplementation = imp;
        }

        /// <summary>
        /// A default struct has Guid.Empty. BatchExecutor uses the same Guid.Empty test to treat a
        /// lookup result as an unknown command.
        /// </summary>
        public bool IsEmpty => GlobalId.Equals(Guid.Empty);

        public Guid GlobalId { get; }
        public CommandId InternalId { get; }
        public Type FeatureImplementation { get; }

        public BatchOptionsInfo FetchOptionsInfo()
        {
            object[] attrs = FeatureImplementation.GetCustomAttributes(typeof(BatchableCommandAttribute), true);

            if (attrs.Length > 0)
            {
                // Only the first matching attribute is used if several are found.
                BatchableCommandAttribute attr = (BatchableCommandAttribute)attrs[0];

                bool optionsRequired = attr.OptionsRequired;
                // An id of -1 means no options text and gives an empty description; any other id
                // is looked up through CRevString.localStr.
                string optDescription = attr.OptionsLngId != -1 ? CRevString.localStr(attr.OptionsLngId, "N/A") : string.Empty;
                return new BatchOptionsInfo(optionsRequired, optDescription);
            }

            throw new InvalidOperationException("BatchableCommandAttribute not defined for " + FeatureImplementation.Name);
        }

        public IBatchFeature CreateFeatureInstance()
        {
            // GetConstructor with an empty type array returns null when there is no public
            // parameterless constructor. The ?. turns that into the exception below rather than a
            // NullReferenceException.
            var cInfo = FeatureImplementation.GetConstructor(new Type[] { });
            var instance = cInfo?.Invoke(new object[] { });

            if (instance == null)
            {
                throw new InvalidOperationException("Proper constructor() wasn't found from " + FeatureImplementation.Name + ".");
            }

            return (IBatchFeature)instance;
        }
    }

    [DataContract]
    public struct BatchOptionsInfo
    {
        public BatchOptionsInfo(bool isRequired, string description)
        {
            IsRequired = isRequired;
            Description = description;
        }

        [DataMember]
        public bool IsRequired { get; set; }

        [DataMember]
        public string Description { get; set; }
    }
}
