/*
 * Keeps gas type definitions as one XML string in document data storage. Each definition holds
 * reference and network conditions, a viscosity, heating values, a k factor and a type code.
 * CRevGasType is serialized by XmlSerializer through its attribute-mapped properties and can also
 * be converted through CRevHexItemUtil for IRevHexItem callers, while CRevGasTypes is the XML root
 * that holds the list. CRevGasTypeStorageManager reads the string from the storage named by
 * datastorageName and deserializes it, or filters a list, serializes it and writes it back.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
    [System.Xml.Serialization.XmlRoot(ElementName = "GastType")]
    public partial class CRevGasType : IRevHexItem
    {
        private int id1;
        private string name1;
        private string description1;
        private double refConditionCalHeating1;
        private double refConditionDensity1;
        private double refConditionTemperature1;
        private double refConditionPressure_Pa1;
        private double networkTemperature1;
        private double gasViscocity1;
        private double lowerCalHeating1;
        private double kFactor1;
        private int gasType1;

        /// <summary>
        /// Unlike the parameterless constructor, this one sets every numeric option to zero instead
        /// of the values from setDefaultValues.
        /// </summary>
        public CRevGasType(int id, string name, string descr)
        {
            this.id = id;
            this.name = name;
            this.description = descr;
            refConditionCalHeating = 0;
            refConditionDensity = 0;
            refConditionTemperature = 0;
            refConditionPressure_Pa = 0;
            networkTemperature = 0;
            gasViscocity = 0;
            lowerCalHeating = 0;
            kFactor = 0;
            gasType = 0;
        }

        /// <summary>
        /// XmlSerializer uses this constructor, so the defaults are set first and any attribute
        /// found in the XML then overwrites its value; an attribute missing from the XML keeps its
        /// default.
        /// </summary>
        public CRevGasType()
        {
            this.id = 0;
            this.name = "";
            this.description = "";
            setDefaultValues();
        }

        [System.Xml.Serialization.XmlAttribute(AttributeName = "Id")]
        public virtual int id { get => id1; set => id1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Name")]
        public virtual string name { get => name1; set => name1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Descr")]
        public virtual string description { get => description1; set => description1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "CalHeat")]
        public double refConditionCalHeating { get => refConditionCalHeating1; set => refConditionCalHeating1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Dens")]
        public double refConditionDensity { get => refConditionDensity1; set => refConditionDensity1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "RefTemp")]
        public double refConditionTemperature { get => refConditionTemperature1; set => refConditionTemperature1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "RefPr")]
        public double refConditionPressure_Pa { get => refConditionPressure_Pa1; set => refConditionPressure_Pa1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "NetTemp")]
        public double networkTemperature { get => networkTemperature1; set => networkTemperature1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "Visc")]
        public double gasViscocity { get => gasViscocity1; set => gasViscocity1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "LowCalHeat")]
        public double lowerCalHeating { get => lowerCalHeating1; set => lowerCalHeating1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "KFact")]
        public double kFactor { get => kFactor1; set => kFactor1 = value; }
        [System.Xml.Serialization.XmlAttribute(AttributeName = "GasType")]
        public int gasType { get => gasType1; set => gasType1 = value; }
        /// <summary>
        /// The parameter order follows the properties from top to bottom, and both setDefaultValues
        /// and hexToOptions pass their arguments in that order.
        /// </summary>
        public void setOptions(double calHeat, double dens, double refTemp, double refPr, double netTemp, double visc, double lowCalHeat, double kVal, int gas)
        {
            refConditionCalHeating = calHeat;
            refConditionDensity = dens;
            refConditionTemperature = refTemp;
            refConditionPressure_Pa = refPr;
            networkTemperature = netTemp;
            gasViscocity = visc;
            lowerCalHeating = lowCalHeat;
            kFactor = kVal;
            gasType = gas;
        }

        /// <summary>
        /// Natural gas at the reference conditions (15 °C, 101325 Pa): the values a new gas type
        /// starts with.
        /// </summary>
        public void setDefaultValues()
        {
            // In setOptions order the values are calHeat 39.8, dens 0.84, refTemp 15.0, refPr
            // 101325.0, netTemp 10.0, visc 0.0000108, lowCalHeat 35.9, kVal 1.0 and gas 0.
            setOptions(39.8, 0.84, 15.0, 101325.0, 10.0, 0.0000108, 35.9, 1.0, 0);
        }

        public unsafe CChBuffer* optionsToHex(CChBuffer* buffer, CMrvProject* prj)
        {
            // The prj argument is not used; the whole object is converted through CRevHexItemUtil.
            return CRevHexItemUtil.toHex(this, buffer);
        }

        public unsafe bool hexToOptions(CChBuffer* hex)
        {
            // Reads into a separate instance and copies back only the nine numeric options, so id,
            // name and description keep their values. A null read returns false and changes
            // nothing.
            CRevGasType read = CRevHexItemUtil.fromHex<CRevGasType>(hex);
            if (read == null)
                return false;
            setOptions(read.refConditionCalHeating, read.refConditionDensity, read.refConditionTemperature, read.refConditionPressure_Pa,
                       read.networkTemperature, read.gasViscocity, read.lowerCalHeating, read.kFactor, read.gasType);
            return true;
        }
    }

    [System.Xml.Serialization.XmlRoot(ElementName = "GastTypes")]
    public class CRevGasTypes : CRevSerializeXmlBase
    {
        private List<CRevGasType> itemlist1;

        public CRevGasTypes(List<CRevGasType> list)
        {
            // The passed list itself is stored, not copied, so changes made to it after
            // construction are serialized too.
            if (list != null)
            { itemlist = list; }
            else { itemlist = new List<CRevGasType>(); }
        }
        public CRevGasTypes()
        {
            itemlist = new List<CRevGasType>();
        }
        [System.Xml.Serialization.XmlElement(ElementName = "Type")]
        public List<CRevGasType> itemlist { get => itemlist1; set => itemlist1 = value; }

        public string getXmlString()
        {
            string str = string.Empty;
            // saveToString fills str through ref; if it writes nothing, the empty string is
            // returned.
            this.saveToString(ref str);
            return str;
        }

        /// <summary>
        /// Get from input XML string. If no valid XML, return new CRevGasTypes.
        /// </summary>
        public static CRevGasTypes getGasTypes(string settingsXmlData)
        {
            // A null from fromXmlString becomes an empty collection, so callers always get an
            // object back.
            return CRevSerializeXmlBase.fromXmlString<CRevGasTypes>(settingsXmlData) ?? new CRevGasTypes();
        }
    }

    public class CRevGasTypeStorageManager
    {
        public static List<IRevHexItem> readGasTypes(Document doc)
        {
            List<CRevGasType> retItems;
            string xmlStr;
            List<IRevHexItem> rethexItems;
            CRevGasType gasType = null;
            string ds_name = null;
            rethexItems = null;
            xmlStr = null;
            retItems = null;
            CRevGasTypes cgasTypeCollection = null;
            gasType = null;

            ds_name = datastorageName();
            rethexItems = new List<IRevHexItem>();
            xmlStr = CRevStorageManagerUtils.readXmlData(doc, ds_name);
            retItems = new List<CRevGasType>();
            // Null or empty stored XML gives an empty list without any deserializing.
            if (!String.IsNullOrEmpty(xmlStr))
            {
                cgasTypeCollection = CRevGasTypes.getGasTypes(xmlStr);
                retItems = cgasTypeCollection.itemlist;
            }
            // List<CRevGasType> cannot be cast to List<IRevHexItem>, so each item is copied over
            // one by one.
            foreach (CRevGasType gasType1 in retItems)
            {
                rethexItems.Add(gasType1);
            }
            return rethexItems;
        }

        public static bool saveGasTypes(Document doc, List<CRevGasType> gasTypes)
        {
            string xmldata;
            CRevGasTypes cgasTypes;
            string ds_name = null;
            cgasTypes = null;
            xmldata = null;
            ds_name = datastorageName();
            cgasTypes = new CRevGasTypes(gasTypes);
            xmldata = cgasTypes.getXmlString();
            // The method's result is exactly what the storage layer reports.
            bool issaved = CRevStorageManagerUtils.saveXmlData(doc, ds_name, xmldata);
            return issaved;
        }

        public static bool saveGasTypes(Document doc, List<IRevHexItem> list)
        {
            CRevGasType convGT;
            List<CRevGasType> convGTs = null;
            IRevHexItem item = null;
            convGT = null;

            convGTs = new List<CRevGasType>();
            foreach (IRevHexItem item1 in list)
            {
                item = item1;
                // Items that are not CRevGasType are dropped silently, so saving a mixed list
                // stores only the gas types.
                convGT = item as CRevGasType;
                if (convGT != null)
                {
                    convGTs.Add(convGT);
                }
            }

            // The typed overload wraps the filtered list in CRevGasTypes and writes its XML under
            // the same storage name that readGasTypes reads.
            return saveGasTypes(doc, convGTs);
        }

        public static string datastorageName()
        {
            string storage_name;

            storage_name = Common.Data.DataStorageNames.GasTypes;

            return storage_name;
        }
    }
}
