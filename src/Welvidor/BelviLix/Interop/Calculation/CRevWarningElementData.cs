/*
 * Holds one Revit element's display data for a warning list: its names, id, level, part class,
 * system type names and warning items. The constructor wraps the element in a CRevDetailedElement
 * to fill the descriptive fields. readWarningData must be called afterwards to fill the warning
 * list from the element's error and warning parameters. Equality and hashing go by the element's
 * UniqueId, so two objects for the same valid element match. Clone rebuilds the descriptive data
 * from the element and copies the warning list. m_isPiping decides whether piping or HVAC
 * connectors supply the system type names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;

using Welvidor;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.Interop.Calculation
{
    public partial class CRevWarningElementData : System.ICloneable
    {
        private string m_strFamilyName;
        private string m_strTypeName;
        private long m_lElementId;
        /// <summary>
        /// Distinct names, sorted in the constructor.
        /// </summary>
        private List<string> m_systemTypeNames;
        private string m_strLevelName;
        private double m_dLevelElevation;
        private string m_strPartClassName;
        private int m_iPartClassId;
        /// <summary>
        /// Newline-joined form of m_systemTypeNames. It stays null when the element has no system
        /// types.
        /// </summary>
        private string m_strSystemTypeNames;
        private string m_strPartclassAndProduct;
        /// <summary>
        /// Not filled by the constructor or by readWarningData; it is set only through
        /// WarningsText.
        /// </summary>
        private string m_strWarnings;
        private Element m_apiElem;
        /// <summary>
        /// Filled by readWarningData; its count decides hasWarningsOrErrors.
        /// </summary>
        private List<CRevWarningItem> m_warnings;
        /// <summary>
        /// Chooses the connector domain in getSystemTypeNames: true means piping, false means HVAC.
        /// </summary>
        private bool m_isPiping;

        /** Construct class and parse element data from Revit element.
         */
        public CRevWarningElementData(Element elem, [MarshalAs(UnmanagedType.U1)] bool isPiping)
        {
            CRevDetailedElement partwork = null;
            int i;

            m_warnings = new List<CRevWarningItem>();
            m_apiElem = elem;
            partwork = new CRevDetailedElement(elem);
            m_isPiping = isPiping;
            // Without a family instance the family name is empty, so the type name takes its place
            // in the product text below.
            if (partwork.famInstance != null)
            {
                m_strFamilyName = partwork.famInstance.Name;
            }
            else
            {
                m_strFamilyName = string.Empty;
            }
            m_strTypeName = partwork.TypeElement.Name;
            m_lElementId = partwork.Id64;
            double levelElevation = 0;
            // getLevelData returns the level name and writes the elevation through the ref. They
            // stay empty and 0 when no level resolves.
            m_strLevelName = getLevelData(partwork, ref levelElevation);
            m_dLevelElevation = levelElevation;
            // The part class id comes from the first match in this order: fitting part type, then
            // curve part type, then PartTypeQpd.
            if (partwork.isFitting())
            {
                m_iPartClassId = partwork.fittingPartType;
            }
            else
            {
                if (partwork.isCurve())
                {
                    m_iPartClassId = partwork.curvePartType;
                }
                else
                {
                    m_iPartClassId = partwork.PartTypeQpd;
                }
            }
            m_strPartClassName = CRevUtil.getPartClassName(m_iPartClassId);
            m_systemTypeNames = getSystemTypeNames(partwork);
            m_systemTypeNames.Sort();
            // Example: sorted names "Return" and "Supply" give "Return\nSupply". An empty list
            // leaves the text null, not empty.
            if (m_systemTypeNames.Count > 0)
            {
                m_strSystemTypeNames = m_systemTypeNames[0];
                for (i = 1; i < m_systemTypeNames.Count; i++)
                {
                    m_strSystemTypeNames = m_strSystemTypeNames + "\n" + m_systemTypeNames[i];
                }
            }
            string locationDesc = String.Empty;
            // Example: part class "Valve", an empty family name and type "DN20" give "Valve DN20".
            if (String.IsNullOrEmpty(m_strFamilyName))
                locationDesc = m_strTypeName;
            else
                locationDesc = m_strFamilyName;

            m_strPartclassAndProduct = m_strPartClassName + " " + locationDesc;
            GC.KeepAlive(this);
        }

        /** Read errors and warnings. */
        [return: MarshalAs(UnmanagedType.U1)]
        public bool readWarningData()
        {
            CRevDetailedElement partwork = null;
            bool ret;

            // Wraps the stored element again, so parameters are read when this method is called,
            // not at construction.
            partwork = new CRevDetailedElement(m_apiElem);
            // Errors are read before warnings. The bool tells getWarningsOrErrors which of the two
            // kinds it is reading.
            getWarningsOrErrors(partwork, CSharedParamId.QPD_ELEM_ERRORS, true);
            getWarningsOrErrors(partwork, CSharedParamId.QPD_ELEM_WARNINGS, false);
            ret = hasWarningsOrErrors;
            return ret;
        }

        /** Query the warning text based on warning IDs.
         * 
         * @param idArray warning ids.
         * @return warnings in a formatted text string.
         */
        public unsafe static string warningIdsAsText(CInt16Array* idArray)
        {
            string ret;
            int i;
            Int16 warningId;

            ret = string.Empty;
            // Example: ids 3, 17, 42 give "3 17 42", and an empty array gives an empty string.
            // idArray is dereferenced without a null check.
            if (idArray->size() > 0)
            {
                warningId = idArray->get(0);
                ret = Convert.ToString(warningId);
                for (i = 1; i < idArray->size(); i++)
                {
                    warningId = idArray->get(i);
                    ret = ret + " " + Convert.ToString(warningId);
                }
            }
            return ret;
        }

        #region Properties

        /** Family name. */
        public string familyName
        {
            get
            {
                return m_strFamilyName;
            }
            set
            {
                m_strFamilyName = value;
            }
        }

        /** Type name. */
        public string typeName
        {
            get { return m_strTypeName; }
            set { m_strTypeName = value; }
        }

        /** Element id. */
        public long elementId
        {
            get { return m_lElementId; }
            set { m_lElementId = value; }
        }

        /** System type names. */
        public List<string> systemTypeNames
        {
            get { return m_systemTypeNames; }
            set { m_systemTypeNames = value; }
        }

        /** Name of the level the element resides on. */
        public string elemLevelName
        {
            get { return m_strLevelName; }
            set { m_strLevelName = value; }
        }

        /** Elevation of the level the element resides on. */
        public double levelElevation
        {
            get { return m_dLevelElevation; }
            set { m_dLevelElevation = value; }
        }

        /** Part class name. */
        public string partClassName
        {
            get { return m_strPartClassName; }
            set { m_strPartClassName = value; }
        }

        /** Part class id. */
        public int partClassId
        {
            get { return m_iPartClassId; }
            set { m_iPartClassId = value; }
        }

        /** All system type names joined into a string where the
         * names are separated by new lines.
         */
        public string systemTypeNamesAsText
        {
            get { return m_strSystemTypeNames; }
            set { m_strSystemTypeNames = value; }
        }

        /** "Partclass Product" string to be shown in the list view. */
        public string partclassAndProduct
        {
            get { return m_strPartclassAndProduct; }
            set { m_strPartclassAndProduct = value; }
        }

        /** Text showing all errors or warnings. */
        public string WarningsText
        {
            get { return m_strWarnings; }
            set { m_strWarnings = value; }
        }

        /** ApiElement. */
        public Element apiElem
        {
            get {  return m_apiElem; }
        }

        /** Error and warning ids. */
        public List<CRevWarningItem> warningsAndErrors
        {
            get { return m_warnings; }
            set { m_warnings = value; }
        }

        /** True if the element has warnings or errors. */
        public bool hasWarningsOrErrors
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool ret = (warningsAndErrors.Count > 0) ? true : false;
                GC.KeepAlive(this);
                return ret;
            }
        }
        #endregion //Properties

        /** Comparer. */
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object other)
        {
            CRevWarningElementData otherObj = null;

            otherObj = other as CRevWarningElementData;
            // Null, or an object of another type, is never equal.
            if (other == null || otherObj == null)
            {
                return false;
            }

            // Equal only when both elements are non-null, valid and have matching non-empty
            // UniqueIds. In any other case the result is false.
            if (apiElem != null && apiElem.IsValidObject && !String.IsNullOrEmpty(apiElem.UniqueId))
            {
                if (otherObj.apiElem != null && otherObj.apiElem.IsValidObject && !String.IsNullOrEmpty(otherObj.apiElem.UniqueId))
                {
                    bool ret = apiElem.UniqueId.Equals(otherObj.apiElem.UniqueId);
                    GC.KeepAlive(this);
                    return ret;
                }
            }
            GC.KeepAlive(this);
            return false;
        }

        /** Hasher */
        public override int GetHashCode()
        {
            int ret;

            // Mirrors Equals: valid elements hash by UniqueId, so equal objects hash alike;
            // otherwise the object's default hash is used.
            if (apiElem == null || !apiElem.IsValidObject || String.IsNullOrEmpty(apiElem.UniqueId))
            {
                GC.KeepAlive(this);
                ret = base.GetHashCode();
            }
            else
            {
                ret = apiElem.UniqueId.GetHashCode();
                GC.KeepAlive(this);
            }
            return ret;
        }

        /** Clone the Instance. */
        public virtual System.Object Clone()
        {
            CRevWarningElementData ret = null;

            // Descriptive fields are rebuilt from the element, not copied, so they reflect the
            // element's current state. WarningsText is not carried over.
            ret = new CRevWarningElementData(apiElem, m_isPiping);
            // A new list, but it holds the same CRevWarningItem references, so the clone and the
            // original share the item objects.
            ret.warningsAndErrors = new List<CRevWarningItem>(warningsAndErrors);

            GC.KeepAlive(this);
            return ret;
        }

        /** Return the level name and elevation. */
        public static string getLevelData(CRevDetailedElement rElem, ref double elevation)
        {
            ElementId levelId;
            Element elem;
            Level level;
            string ret;
            MEPCurve mepCurve;

            levelId = null;
            mepCurve = null;
            elem = null;
            level = null;
            ret = string.Empty;
            // Reset first, so every path out leaves the elevation defined.
            elevation = 0;
            // If the wrapper's bool conversion fails or the element is no longer valid, the result
            // is an empty name and 0.
            if ((bool)rElem && rElem.element.IsValidObject)
            {
                levelId = ElementId.InvalidElementId;
                // MEP curves use their reference level; other elements use LevelId, which may be
                // invalid.
                if (rElem.isCurve())
                {
                    mepCurve = (MEPCurve)rElem.element;
                    levelId = mepCurve.ReferenceLevel.Id;
                }
                else
                {
                    levelId = rElem.element.LevelId;
                }
                // The name comes from whatever element the id resolves to, but the elevation is
                // set only when that element is a Level.
                if (levelId != ElementId.InvalidElementId)
                {
                    elem = rElem.OwnerDocument.GetElement(levelId);
                    if (elem != null)
                    {
                        ret = elem.Name;
                        level = elem as Level;
                        if (level != null)
                        {
                            elevation = level.Elevation;
                        }
                    }
                }
            }
            return ret;
        }

        /** get unique system types. */
        private List<string> getSystemTypeNames(CRevDetailedElement rElem)
        {
            var enumerator = null as System.Collections.IEnumerator;
            var ret = null as List<string>;
            string name;
            MEPSystemType type;
            MEPSystem system;
            IDisposable _dispose_1; /* For dispose the enumerator. */
            Domain headroomDomain;
            CRevConnector connector = null;

            system = null;
            type = null;
            name = null;

            ret = new List<string>();
            if (rElem.endConnectors.size > 0)
            {
                // HVAC is the default domain; piping is chosen when m_isPiping is set.
                headroomDomain = Domain.DomainHvac;
                if (m_isPiping)
                {
                    headroomDomain = Domain.DomainPiping;
                }
                enumerator = rElem.endConnectors.connectorsByDomain(headroomDomain).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        connector = (CRevConnector)enumerator.Current;
                        system = connector.connector.MEPSystem;
                        // Connectors with no MEP system, or whose type does not resolve, add
                        // nothing.
                        if (system != null)
                        {
                            type = (MEPSystemType)rElem.OwnerDocument.GetElement(system.GetTypeId());
                            if (type != null)
                            {
                                name = type.Name;
                                // Keeps names unique; for example, two connectors on the same
                                // system type add its name once.
                                if (!ret.Contains(name))
                                {
                                    ret.Add(name);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // The enumerator is disposed if it implements IDisposable, even when the loop
                    // throws.
                    _dispose_1 = enumerator as IDisposable;
                    if (_dispose_1 != null)
                    {
                        _dispose_1.Dispose();
                    }
                }
            }
            GC.KeepAlive(this);
            return ret;
        }
    }
}
