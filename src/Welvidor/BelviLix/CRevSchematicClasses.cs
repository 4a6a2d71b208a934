/*
 * Defines XML-serializable value types used by schematic assemblies. CRevBoolLenght pairs a
 * millimetre length with a flag and moves them to and from two named element parameters.
 * CRevAssemblyElement is a base for placeable assembly parts. It stores a placement offset from a
 * reference point, offers virtual factory hooks that return null here, and includes a helper that
 * finds a family type by family and type name.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Windows;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// The length is kept in millimetres; conversion to and from Revit internal units happens only
    /// when parameters are read or written.
    /// </summary>
    public class CRevBoolLenght
    {

        #region constructors

        public CRevBoolLenght(double l, bool b)
        {
            length_mm = l;
            boolVal = b;
        }


        public CRevBoolLenght()
        {
            length_mm = 0.0;
            boolVal = false;
        }

        #endregion

        #region Properties

        [XmlAttribute(AttributeName = "Mm")]

        public double length_mm { get; set; }
        [XmlAttribute(AttributeName = "B")]
        public bool boolVal { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// A missing parameter leaves its default of false or 0.0. Any integer above zero counts as
        /// true, so 0 and negative values give false.
        /// </summary>
        public static CRevBoolLenght createBoolLenght(Element elem, string boolParamName, string lenghtParamName)
        {
            Parameter param = null;
            bool boolVal = false;
            double lenght = 0.0;

            param = elem.LookupParameter(boolParamName);
            if ((param != null)) {
                int val = param.AsInteger();
                if (val > 0) {
                    boolVal = true;
                } else {
                    boolVal = false;
                }
            }
            param = elem.LookupParameter(lenghtParamName);
            if ((param != null)) {
                lenght = UnitUtils.ConvertFromInternalUnits(param.AsDouble(), UnitTypeId.Millimeters);
            }

            var outValue = new CRevBoolLenght(lenght, boolVal);

            return outValue;
        }

        public bool setBoolLenghtValues(Element elem, string boolParamName, string lenghtParamName)
        {
            return setBoolLenghtValues(elem, boolParamName, lenghtParamName, 0.0);
        }

        /// <summary>
        /// This can raise length_mm on this object itself. Example: with minVal_mm 50 and length_mm
        /// 30, length_mm becomes 50 and 50 mm is written. The result is true only when both
        /// parameters exist and both Set calls succeed.
        /// </summary>
        public bool setBoolLenghtValues(Element elem, string boolParamName, string lenghtParamName, double minVal_mm)
        {
            bool ok = true;
            Parameter param = null;
            Parameter paramB = null;

            param = elem.LookupParameter(lenghtParamName);
            if ((param != null)) {
                // The 0.00001 margin means a minimum of zero, or one rounding to zero, never
                // overrides the stored length.
                if (minVal_mm > 0.0 + 0.00001 && minVal_mm > length_mm) {
                    length_mm = minVal_mm;
                }
                // The non-short-circuit & makes each Set call run even after an earlier failure.
                ok = ok & param.Set(UnitUtils.ConvertToInternalUnits(length_mm, UnitTypeId.Millimeters));
            }
            paramB = elem.LookupParameter(boolParamName);
            if ((paramB != null)) {
                ok = ok & paramB.Set(((boolVal) ? 1 : 0));
            }

            bool retVal = (ok && paramB != null && param != null);

            return retVal;
        }

        #endregion
    }
    /// <summary>
    /// Base for schematic assembly parts. The offset is the vector from a reference point to where
    /// the part is placed.
    /// </summary>
    public class CRevAssemblyElement
    {
        #region constructors
        public CRevAssemblyElement()
        {
            installationType = AssemInstallationTypeEnum.AssemOther;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Not serialized, so a deserialized object keeps the constructor's AssemOther.
        /// </summary>
        [XmlIgnore]
        public AssemInstallationTypeEnum installationType { get; set; }

        [XmlElement(ElementName = "Offset")]
        public CRevXYZ offset { get; set; }
        #endregion

        #region Methods

        protected virtual FamilySymbol fetchFamilySymbol(UIDocument uiDoc, CRevSchematicInstallation schemInstallMngr, List<Family> availableFamilies, ref string fatalError)
        {
            return null;
        }

        public virtual Element createNewInstance(UIDocument uiDoc, XYZ referencePoint, CRevSchematicInstallation schemInstallMngr, List<Family> availableFamilies, ref string fatalError)
        {
            Element newElement = null;

            return newElement;
        }

        /// <summary>
        /// offset must be set first, because offset.xyz() is called without a null check.
        /// </summary>
        protected XYZ installationPoint(XYZ referencePoint)
        {
            XYZ ip = getPoint(referencePoint, offset.xyz());

            return ip;
        }

        /// <summary>
        /// Returns refPoint unchanged, possibly null, when either input is null.
        /// </summary>
        protected XYZ getPoint(XYZ refPoint, XYZ offsetVal)
        {
            XYZ outPoint = null;

            outPoint = refPoint;
            if (offsetVal != null) {
                if (refPoint != null) {
                    outPoint = refPoint.Add(offsetVal);
                }
            }

            return outPoint;
        }
        
        /// <summary>
        /// This is the inverse of installationPoint. Example: reference (1,2,0) and point (4,2,0)
        /// store offset (3,0,0), and installationPoint((1,2,0)) then gives (4,2,0) back.
        /// </summary>
        protected void setOffset(XYZ refPoint, XYZ installationPoint)
        {
            offset = new CRevXYZ(calcOffset(refPoint, installationPoint));
        }

        protected static XYZ calcOffset(XYZ refPoint, XYZ point)
        {
            XYZ outPoint = null;

            outPoint = point.Subtract(refPoint);

            return outPoint;
        }

        /// <summary>
        /// Takes the first valid family whose name matches exactly, then the first type whose name
        /// matches. If no type matches, it falls back to the family's first type. It returns false
        /// when the family is missing or has no types.
        /// </summary>
        protected static bool findFamilySymbol(List<Family> availableFamilies, string familyName, string typeName, ref FamilySymbol famSymbol)
        {
            int ind = 0;
            List<FamilySymbol> symbols = null;
            Family family = null;
            int ind2 = 0;
            Family famTemp = null;
            FamilySymbol typePoint = null;

            string tName = null;

            famSymbol = null;
            family = null;

            for (ind = 0; ind < availableFamilies.Count && family == null; ++ind) {
                famTemp = availableFamilies[ind];
                if (famTemp != null && famTemp.IsValidObject && availableFamilies[ind].Name.Equals(familyName)) {
                    family = famTemp;
                }
            }
            if (family != null) {
                symbols = family.Symbols();
                for (ind2 = 0; ind2 < symbols.Count && famSymbol == null; ++ind2) {
                    typePoint = symbols[ind2];
                    // Each type's name lookup starts from an empty string, so a name read for the
                    // previous type cannot carry over.
                    tName = string.Empty;

                    CElementParameters.tryGetValue<string>(typePoint, BuiltInParameter.SYMBOL_NAME_PARAM, ref tName);
                    if (tName.Equals(typeName)) {
                        famSymbol = typePoint;
                    }
                }
                if (famSymbol == null && symbols.Count > 0) {
                    famSymbol = symbols[0];
                }
            }

            return (famSymbol != null);
        }

        #endregion
    }
}
