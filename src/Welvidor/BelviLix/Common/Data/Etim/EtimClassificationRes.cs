/*
 * Holds one classification entry from the ETIM service reply, with a code in Name, a text in
 * Description, and a hierarchy level. IsEtimClassification compares ClassificationName
 * case-insensitively with a fixed name that InitEtim sets. InitEtim runs both in the constructor
 * and before deserialization. EtimDataRes uses the three Is properties to pick the group-level and
 * class-level entries.
 */
using System;
using System.Runtime.Serialization;

namespace Welvidor.BelviLix.Common.Data.Etim
{
    [DataContract]
    public class EtimClassificationRes
    {
        private string etimClassification;

        public EtimClassificationRes() 
        {
            ClassificationId = 0;
            ClassificationName = string.Empty;
            Description = string.Empty;
            Name = string.Empty;
            HierarchyLevel = 0;
            Id = 0;
            InitEtim();
        }

        [DataMember(Name = "ClassificationId")]
        public int ClassificationId { get; set; }

        [DataMember(Name = "ClassificationName")]
        public string ClassificationName { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "HierarchyLevel")]
        public int HierarchyLevel { get; set; }

        [DataMember(Name = "Id")]
        public int Id { get; set; }

        /// <summary>
        /// Compares with StringComparison.OrdinalIgnoreCase, so "etim70" also matches.
        /// </summary>
        public bool IsEtimClassification
        {
            get
            {
                return ClassificationName.Equals(etimClassification, StringComparison.OrdinalIgnoreCase);
            }
        }
        /// <summary>
        /// Level 1 is read as the group. EtimDataRes takes its GroupCode and GroupDescription from
        /// such an entry.
        /// </summary>
        public bool IsGroupLevel
        {
            get
            {
                return HierarchyLevel == 1;
            }
        }
        /// <summary>
        /// Level 2 is read as the class, the source of ClassCode and ClassDescription.
        /// </summary>
        public bool IsClassLevel
        {
            get
            {
                return HierarchyLevel == 2;
            }
        }

        private void InitEtim()
        {
            etimClassification = "Etim70";
        }

        /// <summary>
        /// DataContract deserialization does not call the constructor. Without this hook,
        /// etimClassification would stay null and IsEtimClassification would be false for every
        /// deserialized entry.
        /// </summary>
        [OnDeserializing()]
        private void OnDeserializing(StreamingContext c)
        {
            InitEtim();
        }
    }
}
