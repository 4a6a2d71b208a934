/*
 * Defines balancing methods and their XML form. Each CRevBalancingMethod carries an id, a name, a
 * description, two dpMin/dpMax pairs, two throttMin/throttMax pairs and an isNearRoot flag, all as
 * attributes. CRevBalancingMethods wraps a list of them with a discipline number. It converts to
 * XML through saveToString and back through fromXmlString, falling back to an empty list.
 * CRevBalMethodStorageManager builds it from a list when saving and reads it back through
 * getBalancingMethods.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Mechanical;
using mrvNetwork;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// One method, written as a Method element whose values are all attributes. Both constructors
    /// start every range and the flag at zero or false.
    /// </summary>
    [XmlRoot(ElementName = "Method")]
    public class CRevBalancingMethod
    {
        int idValue;
        string nameValue;
        string descriptionValue;
        double DPMin1Value;
        double DPMax1Value;
        double DPMin2Value;
        double DPMax2Value;
        int throttMin1Value;
        int throttMax1Value;
        int throttMin2Value;
        int throttMax2Value;
        bool isNearRootValue;

        public CRevBalancingMethod(int id, string name, string descr)
        {
            this.id = id;
            this.name = name;
            this.description = descr;
            dpMin1 = 0.0;
            dpMax1 = 0.0;
            dpMin2 = 0.0;
            dpMax2 = 0.0;
            throttMin1 = 0;
            throttMax1 = 0;
            throttMin2 = 0;
            throttMax2 = 0;
            isNearRoot = false;
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor. name and description start as empty
        /// strings rather than null, so they are written as empty attributes; a null string
        /// attribute would be left out of the XML.
        /// </summary>
        public CRevBalancingMethod()
        {
            id = 0;
            name = "";
            description = "";
            dpMin1 = 0.0;
            dpMax1 = 0.0;
            dpMin2 = 0.0;
            dpMax2 = 0.0;
            throttMin1 = 0;
            throttMax1 = 0;
            throttMin2 = 0;
            throttMax2 = 0;
            isNearRoot = false;
        }


        [XmlAttribute(AttributeName = "Id")]
        public int id
        {
            get { return idValue; }
            set { idValue = value; }
        }

        [XmlAttribute(AttributeName = "Name")]
        public string name
        {
            get { return nameValue; }
            set { nameValue = value; }
        }

        [XmlAttribute(AttributeName = "Description")]
        public string description
        {
            get { return descriptionValue; }
            set { descriptionValue = value; }
        }

        [XmlAttribute(AttributeName = "DpMin1")]
        public double dpMin1
        {
            get { return DPMin1Value; }
            set { DPMin1Value = value; }
        }

        [XmlAttribute(AttributeName = "DpMax1")]
        public double dpMax1
        {
            get { return DPMax1Value; }
            set { DPMax1Value = value; }
        }

        [XmlAttribute(AttributeName = "DpMin2")]
        public double dpMin2
        {
            get { return DPMin2Value; }
            set { DPMin2Value = value; }
        }

        [XmlAttribute(AttributeName = "DpMax2")]
        public double dpMax2
        {
            get { return DPMax2Value; }
            set { DPMax2Value = value; }
        }

        [XmlAttribute(AttributeName = "ThrottMin1")]
        public int throttMin1
        {
            get { return throttMin1Value; }
            set { throttMin1Value = value; }
        }

        [XmlAttribute(AttributeName = "ThrottMax1")]
        public int throttMax1
        {
            get { return throttMax1Value; }
            set { throttMax1Value = value; }
        }

        [XmlAttribute(AttributeName = "ThrottMin2")]
        public int throttMin2
        {
            get { return throttMin2Value; }
            set { throttMin2Value = value; }
        }

        [XmlAttribute(AttributeName = "ThrottMax2")]
        public int throttMax2
        {
            get { return throttMax2Value; }
            set { throttMax2Value = value; }
        }

        [XmlAttribute(AttributeName = "IsNearRoot")]
        public bool isNearRoot
        {
            get { return isNearRootValue; }
            set { isNearRootValue = value; }
        }

        /// <summary>
        /// Replaces all nine range and flag values in one call and keeps id, name and description.
        /// The parameters share the property names, so this. is needed on the left side.
        /// </summary>
        public void setOptions(double dpMin1, double dpMax1, double dpMin2, double dpMax2, int throttMin1, int throttMax1, int throttMin2, int throttMax2, bool isNearRoot)
        {
            this.dpMin1 = dpMin1;
            this.dpMax1 = dpMax1;
            this.dpMin2 = dpMin2;
            this.dpMax2 = dpMax2;
            this.throttMin1 = throttMin1;
            this.throttMax1 = throttMax1;
            this.throttMin2 = throttMin2;
            this.throttMax2 = throttMax2;
            this.isNearRoot = isNearRoot;
        }
    }

    /// <summary>
    /// discipline holds the int value of an mrvNetwork.disciplineId, as cast by
    /// CRevBalMethodStorageManager when saving.
    /// </summary>
    [XmlRoot(ElementName = "BalancingMethods")]
    public class CRevBalancingMethods : CRevSerializeXmlBase
    {
        int disciplineValue;
        List<CRevBalancingMethod> methodListValue;

        /// <summary>
        /// A null list becomes an empty one, so methodList is not null after either constructor. A
        /// non-null list is stored by reference, so later changes to the caller's list show up
        /// here.
        /// </summary>
        public CRevBalancingMethods(int discipline, List<CRevBalancingMethod> list)
        {
            if (list != null)
            {
                methodList = list;
            }
            else
            {
                methodList = new List<CRevBalancingMethod>();
            }
            this.discipline = discipline;
        }

        public CRevBalancingMethods()
        {
            methodList = new List<CRevBalancingMethod>();
            discipline = 0;
        }

        [XmlAttribute(AttributeName = "discipline")]
        public int discipline
        {
            get { return disciplineValue; }
            set { disciplineValue = value; }
        }

        /// <summary>
        /// XmlElement on a list writes each method as its own Method element directly under
        /// BalancingMethods, with no wrapper element.
        /// </summary>
        [XmlElement(ElementName = "Method")]
        public List<CRevBalancingMethod> methodList
        {
            get { return methodListValue; }
            set { methodListValue = value; }
        }

        /// <summary>
        /// Starts from string.Empty and returns whatever saveToString writes into the ref argument.
        /// </summary>
        public string getXmlString()
        {
            string str = string.Empty;
            this.saveToString(ref str);
            return str;
        }

        /// <summary>
        /// Get from input XML string. If no valid XML, return new CRevBalancingMethods.
        /// </summary>
        public static CRevBalancingMethods getBalancingMethods(string settingsXmlData)
        {
            // The ?? fallback turns a null result from fromXmlString into an empty list with
            // discipline 0, so callers need no null check.
            return CRevSerializeXmlBase.fromXmlString<CRevBalancingMethods>(settingsXmlData) ?? new CRevBalancingMethods();
        }
    }
}
