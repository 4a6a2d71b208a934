/*
 * Data contract for one item of the ETIM service reply, holding the product's ids and its list of
 * classification entries. Its four derived properties each pick the first entry that belongs to
 * the ETIM classification and sits at the group level or the class level, then return that entry's
 * Name as the code or its Description as the text. They return an empty string when there is no
 * such entry or the list is null. EtimDataManager writes these four values to the family's
 * parameters.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Welvidor.BelviLix.Common.Data.Etim
{
    [DataContract]
    public class EtimDataRes
    {
        public EtimDataRes() 
        {
            ProductClasses = new List<EtimClassificationRes>();
            QpdId = string.Empty;
            ParentQpdId = string.Empty;
            Base64EncodedQpdId = string.Empty;
        }

        [DataMember(Name = "QpdId")]
        public string QpdId { get; set; }

        [DataMember(Name = "ParentQpdId")]
        public string ParentQpdId { get; set; }

        [DataMember(Name = "Base64EncodedQpdId")]
        public string Base64EncodedQpdId { get; set; }

        [DataMember(Name = "ProductClasses")]
        public List<EtimClassificationRes> ProductClasses { get; set; }

        /// <summary>
        /// Example: the entries [(Etim70, level 1, Name "EG1"), (Etim70, level 2, Name "EC1")] give
        /// GroupCode "EG1" and ClassCode "EC1". Entries from any other classification are ignored.
        /// </summary>
        public string GroupCode
        {
            get
            {
                EtimClassificationRes item = ProductClasses?.Find(item => item.IsEtimClassification && item.IsGroupLevel);
                string groupCode = item?.Name ?? string.Empty;
                return groupCode;
            }
        }

        public string GroupDescription
        {
            get
            {
                EtimClassificationRes item = ProductClasses?.Find(item => item.IsEtimClassification && item.IsGroupLevel);
                string groupDescription = item?.Description ?? string.Empty;
                return groupDescription;
            }
        }

        /// <summary>
        /// Only the first matching class-level entry is used. Any further ones are ignored.
        /// </summary>
        public string ClassCode
        {
            get
            {
                EtimClassificationRes item = ProductClasses?.Find(item => item.IsEtimClassification && item.IsClassLevel);
                string classCode = item?.Name ?? string.Empty;
                return classCode;
            }
        }

        public string ClassDescription
        {
            get
            {
                EtimClassificationRes item = ProductClasses?.Find(item => item.IsEtimClassification && item.IsClassLevel);
                string classDescription = item?.Description ?? string.Empty;
                return classDescription;
            }
        }
    }
}
