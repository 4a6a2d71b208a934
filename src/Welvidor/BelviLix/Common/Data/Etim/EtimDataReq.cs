/*
 * Builds the values that go into the ETIM request URL for one product. The id used in the URL is
 * the family id when there is one, otherwise the product id, and it is Base64-encoded from UTF-8.
 * The class segment is the part class number with a fixed prefix. QPDID and PCLASS name both the
 * URL placeholders and the keys of UrlSegments.
 */
using System.Collections.Generic;
using System.Text;

namespace Welvidor.BelviLix.Common.Data.Etim
{
    public class EtimDataReq
    {
        public static readonly string QPDID = "qpdId";
        public static readonly string PCLASS = "productClass";

        public EtimDataReq(string prodId, string qpdId, int partClass)
        {
            ProductId = prodId;
            QpdFamilyId = qpdId;
            // Example: part class 12 gives "C;12".
            ProductClassName = "C;" + partClass.ToString();
        }

        public string ProductId { get; set; }
        public string QpdFamilyId { get; set; }
        public string ProductClassName { get; set; }
        /// <summary>
        /// QpdFamilyId wins when it is not null or empty. Example: product "P1" with family id "F9"
        /// encodes "F9".
        /// </summary>
        public string EncodedProductQpdId 
        { 
            get 
            {
                string qpd = ProductId;
                if (!string.IsNullOrEmpty(QpdFamilyId))
                    qpd = QpdFamilyId;
                return Base64Encode(qpd);
            }
        }


        /// <summary>
        /// Builds a new dictionary on every read, so changes made to it do not affect the request.
        /// </summary>
        public Dictionary<string, string> UrlSegments
        {
            get
            {
                Dictionary<string, string> segments = new Dictionary<string, string>();
                segments.Add(QPDID, EncodedProductQpdId);
                segments.Add(PCLASS, ProductClassName);
                return segments;
            }
        }

        public static string Base64Encode(string plainText)
        {
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Throws FormatException when the input is not valid Base64.
        /// </summary>
        public static string Base64Decode(string base64EncodedData)
        {
            byte[] base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }

    }
}
