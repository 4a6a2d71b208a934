/*
 * Stores a project's gas diversity tables as one XML string in document data storage. Each
 * CRevGasDiversity holds an id, a name, a description and a list of CRevGasDiversityItem pairs,
 * each a device count and a diversity value. CRevGasDiversities wraps the list as the XML root for
 * CRevSerializeXmlBase. CRevGasDivStorageManager reads the string from the storage named by
 * datastorageName and deserializes it, or serializes a list and writes it back, and it hands items
 * out as IRevHexItem for callers that handle them generically.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// One row of a diversity table, serialized with the attributes Devs and Val.
    /// </summary>
    [System.Xml.Serialization.XmlRoot(ElementName = "DivItem")]
    public class CRevGasDiversityItem
    {
        private int numberOfDevices1;
        private double diversity1;

        public CRevGasDiversityItem(int nbrOfDevices, double div)
        {
            numberOfDevices = nbrOfDevices;
            diversity = div;
        }

        /// <summary>
        /// XmlSerializer uses this parameterless constructor to create instances while reading.
        /// </summary>
        public CRevGasDiversityItem()
        {
        }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "Devs")]
        public int numberOfDevices { get => numberOfDevices1; set => numberOfDevices1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Val")]
        public double diversity { get => diversity1; set => diversity1 = value; }
    }
    [System.Xml.Serialization.XmlRoot(ElementName = "GDiv")]
    public class CRevGasDiversity : IRevHexItem
    {
        private int id1;
        private string name1;
        private string description1;
        private List<CRevGasDiversityItem> itemlist1;

        public CRevGasDiversity(int id, string name, string descr)
        {
            this.id = id;
            this.name = name;
            this.description = descr;
            // itemlist starts out non-null, so a new table serializes with zero Div elements.
            itemlist = new List<CRevGasDiversityItem>();
        }
        public CRevGasDiversity()
        {
            this.id = 0;
            this.name = "";
            this.description = "";
            itemlist = new List<CRevGasDiversityItem>();
        }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "Id")]
        public virtual int id { get => id1; set => id1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Name")]
        public virtual string name { get => name1; set => name1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Descr")]
        public virtual string description { get => description1; set => description1 = value; }

        [System.Xml.Serialization.XmlElement(ElementName = "Div")]
        public List<CRevGasDiversityItem> itemlist { get => itemlist1; set => itemlist1 = value; }

        public unsafe CChBuffer* optionsToHex(CChBuffer* buffer, CMrvProject* prj)
        {
            // The prj argument is not used; the whole object is converted through CRevHexItemUtil.
            return CRevHexItemUtil.toHex(this, buffer);
        }

        public unsafe bool hexToOptions(CChBuffer* hex)
        {
            // Reads into a separate instance and copies back only itemlist, so this object's id,
            // name and description keep their values. A null read returns false and changes
            // nothing.
            CRevGasDiversity read = CRevHexItemUtil.fromHex<CRevGasDiversity>(hex);
            if (read == null)
                return false;
            // A missing list in the data becomes an empty list, which keeps itemlist non-null.
            itemlist = read.itemlist ?? new List<CRevGasDiversityItem>();
            return true;
        }
    }

    [System.Xml.Serialization.XmlRoot(ElementName = "GasDiversities")]
    public class CRevGasDiversities : CRevSerializeXmlBase
    {
        private List<CRevGasDiversity> itemlist1;

        public CRevGasDiversities(List<CRevGasDiversity> list)
        {
            // The passed list itself is stored, not copied, so changes made to it after
            // construction are serialized too.
            if (list != null)
            { itemlist = list; } else { itemlist = new List<CRevGasDiversity>(); }
        }
        public CRevGasDiversities()
        {
            itemlist = new List<CRevGasDiversity>();
        }
        [System.Xml.Serialization.XmlElement(ElementName = "GasDiv")]
        public List<CRevGasDiversity> itemlist { get => itemlist1; set => itemlist1 = value; }

        public string getXmlString()
        {
            string str = string.Empty;
            // saveToString fills str through ref; if it writes nothing, the empty string is
            // returned.
            this.saveToString(ref str);
            return str;
        }

        /// <summary>
        /// Get from input XML string. If no valid XML, return new CRevGasDiversities.
        /// </summary>
        public static CRevGasDiversities getGasDiversities(string settingsXmlData)
        {
            // A null from fromXmlString becomes an empty collection, so callers always get an
            // object back.
            return CRevSerializeXmlBase.fromXmlString<CRevGasDiversities>(settingsXmlData) ?? new CRevGasDiversities();
        }
    }

    public class CRevGasDivStorageManager
    {
        public static List<IRevHexItem> readGasDiversities(Document doc)
        {
            List<CRevGasDiversity> retItems;
            string xmlStr;
            List<IRevHexItem> rethexItems;
            CRevGasDiversity gasdiv = null;
            string ds_name = null;
            rethexItems = null;
            xmlStr = null;
            retItems = null;
            CRevGasDiversities cgasdivCollection = null;
            gasdiv = null;

            ds_name = datastorageName();
            rethexItems = new List<IRevHexItem>();
            xmlStr = CRevStorageManagerUtils.readXmlData(doc, ds_name);
            retItems = new List<CRevGasDiversity>();
            // Null or empty stored XML gives an empty list without any deserializing.
            if (!String.IsNullOrEmpty(xmlStr))
            {
                cgasdivCollection = CRevGasDiversities.getGasDiversities(xmlStr);
                retItems = cgasdivCollection.itemlist;
            }
            // List<CRevGasDiversity> cannot be cast to List<IRevHexItem>, so each item is copied
            // over one by one.
            foreach(CRevGasDiversity gasdiv1 in retItems)
            {
                rethexItems.Add(gasdiv1);
            }
            return rethexItems;
        }

        public static bool saveGasDiversities (Document doc, List<CRevGasDiversity> gasdivs)
        {
            string xmldata;
            CRevGasDiversities cgasdives;
            string ds_name = null;
            cgasdives = null;
            xmldata = null;
            ds_name = datastorageName();
            cgasdives = new CRevGasDiversities(gasdivs);
            xmldata = cgasdives.getXmlString();
            // The method's result is exactly what the storage layer reports.
            bool issaved = CRevStorageManagerUtils.saveXmlData(doc, ds_name, xmldata);
            return issaved;
        }

        public static bool saveGasDiversities(Document doc, List<IRevHexItem> list)
        {
            CRevGasDiversity convD;
            List<CRevGasDiversity> convDivs = null;
            IRevHexItem item = null;
            convD = null;

            convDivs = new List<CRevGasDiversity>();

            foreach (IRevHexItem item1 in list)
            {
                item = item1;
                // Items that are not CRevGasDiversity are dropped silently, so saving a mixed list
                // stores only the diversities.
                convD = item as CRevGasDiversity;
                if (convD != null)
                {
                    convDivs.Add(convD);
                }
            }

            
            return saveGasDiversities(doc, convDivs);
        }

        public static string datastorageName()
        {
            string storage_name;

            storage_name = Common.Data.DataStorageNames.GasDiversity;        

            return storage_name;
        }
    }
}
