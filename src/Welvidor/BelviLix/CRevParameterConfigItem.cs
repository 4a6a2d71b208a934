/*
 * Describes the inputs of a parameter configuration and evaluates them against a Revit element.
 * CRevParameterConfigItem is one input: a constant, a formula over a numeric parameter with a
 * multiplier and an add, or a parameter read from the element, its type, its host or a system
 * source. Its *Specified properties make the XmlSerializer write only the attributes that kind
 * uses. CRevParameterConfigs is the serialized root list of configurations. CRevConfigItemValue
 * binds an item to a CRevElement, produces a display string through getValue and keeps the failure
 * reason in lastError, and CRevConfigItemMultiValue replaces parameter reading for system kinds by
 * joining several values.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Xml.Serialization;

using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Element;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace Welvidor.BelviLix {

    /// <summary>
    /// Inherits the whole configuration shape, so each item also has an id, name, items and
    /// targets; its constructors run the parameterless base constructor, which leaves those lists
    /// null.
    /// </summary>
    public class CRevConfigItem : CRevParameterConfig, IComparable<CRevParameterConfigItem>
    {
        // Temporary for code generation
        private int m_sortPriority;

        /// <summary>
        /// The base constructor has already set a GUID; it is replaced here by the given id, or by
        /// another GUID when none is given.
        /// </summary>
        public CRevConfigItem(string id, string name)
        {
            if (string.IsNullOrEmpty(id))
            {
                Guid g = Guid.NewGuid();
                this.id = g.ToString();
            }
            else
            {
                this.id = id;
            }

            this.name = name;
        }

        public CRevConfigItem() 
        {
        }

        // Temporary for code generation
        [XmlIgnore]
        public int sortPriority
        {
            get { return m_sortPriority; }
            set { m_sortPriority = value; }
        }
        
        /// <summary>
        /// Sorts by ascending sortPriority through subtraction: priorities 5 and 2 give 3, so this
        /// item goes after the other; equal priorities give 0.
        /// </summary>
        public virtual int CompareTo(CRevParameterConfigItem other)
        {
            // Temporary for code generation
            return m_sortPriority - other.m_sortPriority;
        }

    }

    /// <summary>
    /// Class representing one configuration item (used to calculate a target parameter value)
    /// </summary>
    public class CRevParameterConfigItem : CRevConfigItem
    {
        #region private members
        /// <summary>
        /// Added after the multiplier is applied. It is read as a value in the source parameter's
        /// unit, converted to internal units during evaluation, and skipped when 0.
        /// </summary>
        protected double m_add;
        /// <summary>
        /// Applied to every formula value, so 1 leaves the source value as read and 0 yields 0
        /// before add.
        /// </summary>
        protected double m_multiplier;
        /// <summary>
        /// Name handed to the getParameter lookups on the element, its type or its host.
        /// </summary>
        protected string m_parameterRef;
        protected CRevParameterStorageType m_storageType;
        protected CRevConfigItemType m_type;
        /// <summary>
        /// Selects the host for host parameter items by comparison with BuiltInCategory values cast
        /// to int: project information, rooms, HVAC zones, or otherwise the space.
        /// </summary>
        protected Int64 m_category;

        #endregion // private members

        #region public constructors
        public CRevParameterConfigItem(string id, string name, string paramRef)
            : base (id, name)
        {
            parameterRef = paramRef;
        }
        public CRevParameterConfigItem(string id, string name)
            : base (id, name)
        {
        }

        // For serialization
        public CRevParameterConfigItem() 
        {
        }

        #endregion // public constructors

        #region public interface

        /// <summary>
        /// Add amount (if type formula)
        /// </summary>
        [XmlAttribute(AttributeName = "Add")]
        public double add
        {
            get { return m_add; }
            set { m_add = value; }
        }

        /// <summary>
        /// Multiplier amount (if type formula)
        /// </summary>
        [XmlAttribute(AttributeName = "Multiplier")]
        public double multiplier
        {
            get
            {
                return m_multiplier;
            }
            set 
            {
                m_multiplier = value;  
            }
        }

        /// <summary>
        /// Parameter name (if type is parameter or formula)
        /// </summary>
        [XmlAttribute(AttributeName = "ParameterRef")]
        public string parameterRef
        {
            get
            {
                return m_parameterRef;
            }
            set
            {
                m_parameterRef = value;
            }
        }

        /// <summary>
        /// Item type (formula, parameter, const value)
        /// </summary>
        [XmlAttribute(AttributeName = "StorageType")]
        public CRevParameterStorageType storageType
        {
            get 
            { 
                return m_storageType; 
            }
            set
            {
                m_storageType = value;
            }
        }   

        /// <summary>
        /// Item type (formula, parameter, const value)
        /// </summary>
        [XmlAttribute(AttributeName = "Type")]
        public CRevConfigItemType type
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }

        /// <summary>
        /// Host category (if type == host category)
        /// </summary>
        [XmlAttribute(AttributeName = "HostCategory")]
        public Int64 category
        {
            get { return m_category; }
            set { m_category = value; }
        }

		// This is flag saying whether multiple values allowed
		protected bool m_allowMultValues = false;
        /// <summary>
        /// Multiple values if system parameter
        /// </summary>
        [XmlAttribute(AttributeName="AllowMultipleValues")]
		public bool allowMultiValue
        {
            get { return m_allowMultValues; }
            set { m_allowMultValues = value; }
        }
		
        /// <summary>
        /// CRevConfigItemMultiValue joins values with an empty separator when this is null.
        /// </summary>
        protected string m_valueSeparator = null;
        /// <summary>
        /// Value separator if system parameter (allow multiple values)
        /// </summary>
        [XmlAttribute(AttributeName="ValueSeparator")]
		public string valueSeparator
        {
            get { return m_valueSeparator; }
            set { m_valueSeparator = value; }
        }
        
        #region helpers for xml serialization
        /// <summary>
        /// Add serialization helper
        /// </summary>
        [XmlIgnore]
        public bool addSpecified
        {
            // XmlSerializer consults a public xxxSpecified property to decide whether to write
            // attribute xxx, so Add appears only on formula items.
            get { return this.isFormula;}
        }
        /// <summary>
        /// Multiplier serialization helper
        /// </summary>
        [XmlIgnore]
        public bool multiplierSpecified
        {
            get { return this.isFormula; }
        }
        /// <summary>
        /// Source parameter serialization helper
        /// </summary>
        [XmlIgnore]
        public bool parameterRefSpecified
        {
            // Constants are the only kind written without a source parameter name.
            get { return this.isFormula || this.isParameter; }
        }
        /// <summary>
        /// Target parameter serialization helper
        /// </summary>
        [XmlIgnore]
        public bool storageTypeSpecified
        {
            // StorageType is written for parameter kinds only; formulas omit it.
            get { return this.isParameter; }
        }
        /// <summary>
        /// Host category serialization helper
        /// </summary>
        [XmlIgnore]
        public bool categorySpecified
        {
            // HostCategory is written for host and system parameter kinds.
            get { return this.isHostParameter || this.isSystemParameter; }
        }

        /// <summary>
        /// Multiple values serialization helper
        /// </summary>
        [XmlIgnore]
        public bool allowMultiValueSpecified
        {
            get { return this.isSystemParameter; }
        }

        /// <summary>
        /// Value separator serialization helper
        /// </summary>
        [XmlIgnore]
        public bool valueSeparatorSpecified
        {
            // Keyed to the flag rather than the item type: ValueSeparator is written whenever
            // allowMultiValue is true.
            get { return this.allowMultiValue; }
         }
        
        /// <summary>
        /// A constant's value is its name, which getValue in CRevConfigItemValue returns as the
        /// result.
        /// </summary>
        [XmlIgnore]
        public bool isConstant
        {
            get { return this.type == CRevConfigItemType.Const; }
        }

        [XmlIgnore]
        public bool isFormula
        {
            get { return this.type == CRevConfigItemType.Formula; }
        }

        /// <summary>
        /// Any kind other than Const and Formula counts, including host and system parameter kinds
        /// as well as plain type and instance parameters.
        /// </summary>
        [XmlIgnore]
        public bool isParameter
        {
            get { return !this.isConstant && !this.isFormula; }
        }
        [XmlIgnore]
        public bool isHostParameter
        {
            get { return this.type == CRevConfigItemType.HostTypeParam || this.type == CRevConfigItemType.HostInstanceParam; }
        }
        [XmlIgnore]
        public bool isSystemParameter
        {
            get { return this.type == CRevConfigItemType.SystemTypeParam || this.type == CRevConfigItemType.SystemInstanceParam; }
        }
		
        #endregion // helpers

        #endregion // public interface
    }

    [XmlRoot(ElementName = "ParameterConfigs")]
    public class CRevParameterConfigs : CRevSerializeXmlBase
    {
        #region private members
        protected string m_name;
        protected List<CRevParameterConfig> m_items;
        protected ParameterConfigContext m_context;
        #endregion // private members

        #region public constructors
        /// <summary>
        /// With false, items stays null, as after the parameterless constructor; true starts an
        /// empty list for a set built in code.
        /// </summary>
        public CRevParameterConfigs(bool fromScratch )
        {
            // Stores the format number as text, 221 giving "221", in the inherited format member.
            format = formatNumber.ToString();
            m_context = ParameterConfigContext.Default;
            if (fromScratch)
                m_items = new List<CRevParameterConfig>();
        }

        public CRevParameterConfigs()
        {
            format = formatNumber.ToString();
            m_context = ParameterConfigContext.Default;
        }
        #endregion // public constructors

        #region public interface
        /// <summary>
        /// List name
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// List of config items
        /// </summary>
        [XmlElement(ElementName = "Configuration", IsNullable = false)]
        public List<CRevParameterConfig> items
        {
            get { return m_items; }
            set { m_items = value; }
        }

        /// <summary>
        /// Context of the configuration
        /// </summary>
        [XmlAttribute(AttributeName = "Context")]
        public ParameterConfigContext context
        {
            get { return m_context; }
            set { m_context = value; }
        }

        /// <summary>
        /// Fixed number that both constructors copy into format.
        /// </summary>
        public static int formatNumber
        {
            get { return 221; }
        }

        #endregion // public interface
    }


    /// <summary>
    /// Evaluates one configuration item against one element and yields a display string; a failure
    /// returns false and leaves a MergeMessageCodes reason in lastError.
    /// </summary>
    public class CRevConfigItemValue
    {
        #region private members
        protected CRevParameterConfigItem m_item;
        protected CRevElement m_element;
        protected MergeMessageCodes m_lastResult;
        #endregion // private members

        public CRevConfigItemValue(CRevElement elem, CRevParameterConfigItem item)
        {
            // The fields are set before the null checks, but a throw aborts construction, so no
            // instance exists with a null element or item.
            m_item = item;
            m_element = elem;

            if (elem == null)
                throw new ArgumentNullException("elem");
            if (item == null)
                throw new ArgumentNullException("item");
            // Later successful calls do not set this back to Success, so lastError reflects the
            // most recent failure, if any.
            m_lastResult = MergeMessageCodes.Success;
        }

        public MergeMessageCodes lastError { get { return m_lastResult; } }

        /// <summary>
        /// Constants return their name, formulas are computed, and every other kind goes to the
        /// virtual getParameterValue, which CRevConfigItemMultiValue overrides for system
        /// parameters. When the result is false, val is left as it was.
        /// </summary>
        public bool getValue(ref string val)
        {
            if (m_item.isConstant)
            {
                val = m_item.name;
                GC.KeepAlive(this);
                return true;
            }
            if (m_item.isFormula)
            {
                GC.KeepAlive(this);
                return getFormulaValue(ref val);
            }

            return getParameterValue(ref val);
        }

        public override string ToString()
        {
            string result = null;
            // A failed read and an empty value both give an empty string here; getValue and
            // lastError tell them apart.
            if (getValue(ref result))
            {
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads a numeric source parameter, scales it, adds the offset and formats the result with
        /// the document's units.
        /// </summary>
        protected bool getFormulaValue(ref string val)
        {
            // Initialize the parameter
            Parameter param = null;
            param = fetchSourceParameter();
            if (param == null)
            {
                return false; // Error: Source parameter not found
            }

            #region get parameter numeric value and apply adding and multiplier
            // Get the parameter value
            double dValue;

            // Double values arrive in Revit internal units and integers are widened; String,
            // ElementId and None storage give FormulaParamNotNumeric.
            if (param.StorageType == StorageType.Double)
            {
                dValue = param.AsDouble();
            }
            else if (param.StorageType == StorageType.Integer)
            {
                dValue = (double)param.AsInteger();
            }
            else
            {
                m_lastResult = MergeMessageCodes.FormulaParamNotNumeric;
                return false;
            }

            // Apply the multiplier and the const add value if such exists
            dValue *= m_item.multiplier;
            // E.g. an internal value of 2.0 with multiplier 1.5 gives 3.0. An add of 0 stops
            // there; otherwise add is converted from the parameter's unit to internal units and
            // summed.
            if (m_item.add != 0)
            {
                double dAdd = Autodesk.Revit.DB.UnitUtils.ConvertToInternalUnits(m_item.add, Welvidor.RevitAPI.Unit.ParameterHelpers.GetUnitTypeId(param));
                dValue += dAdd;
            }
            #endregion // get parameter numeric value and apply const add and multiplier

            // Uses the document's format options for this parameter's spec with the unit symbol
            // removed, so the string is the number as the project displays it, without its symbol.
            ForgeTypeId specType = Welvidor.RevitAPI.Unit.ParameterHelpers.GetSpecTypeId(param.Definition);
            FormatOptions opt = Welvidor.RevitAPI.Unit.FormatHelpers.GetFormatOptions(param.Element.Document.GetUnits(), specType);
            Welvidor.RevitAPI.Unit.FormatHelpers.RemoveUnitSymbol(opt);

            FormatValueOptions formatOpts = new FormatValueOptions();
            try
            {
                formatOpts.SetFormatOptions(opt);
                string str = UnitFormatUtils.Format(param.Element.Document.GetUnits(), specType, dValue, false, formatOpts);

                val = str;
                GC.KeepAlive(this);
                return true;
            }
            finally
            {
                // FormatValueOptions is disposable, so it is released even when formatting throws.
                formatOpts.Dispose();
            }
        }

        /// <summary>
        /// Gets value of a single parameter - ignoring multivalue flags
        /// </summary>
        /// <param name="p"></param>
        /// <param name="val"></param>
        protected void getParameterValue(Parameter p, ref string val)
        {
            // Any non-zero integer reads as Yes; the words come from CRevString.localStr with
            // English fallbacks.
            string value = null;

            // Handle Yes/No parameters. Is represented as integer with value 1 or 0
            if (Welvidor.RevitAPI.Unit.ForgeSupport.ForgeCalls.Definition_ParameterType(p.Definition) == Welvidor.RevitAPI.Unit.ForgeSupport.FParameterType.GetId("YesNo"))
            {
                value = (p.AsInteger() != 0) ?
                    CRevString.localStr(34030, "Yes") :
                    CRevString.localStr(34088, "No");
            }
            else
            {
                // Every other parameter type is converted to UI units and turned into text by
                // CRevUtil.parameterValueToString.
                value = CRevUtil.parameterValueToString(p, UnitConversionMethod.ConvertToRevitUiUnits);
            }
            val = value;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Default path for every non-constant, non-formula item; false means no source parameter
        /// was found, and fetchSourceParameter has already set the reason.
        /// </summary>
        protected virtual bool getParameterValue(ref string val)
        {
            // Initialize the parameter
            Parameter param = null;
            param = fetchSourceParameter();
            if (param == null)
            {
                return false;
            }

            getParameterValue(param, ref val);
            return true;
        }

        /// <summary>
        /// Picks where to read parameterRef from based on the item type and returns null with a
        /// lastError code when it cannot; system parameter kinds and unknown kinds throw
        /// InvalidOperationException instead.
        /// </summary>
        protected Parameter fetchSourceParameter()
        {
            Autodesk.Revit.DB.Element host = null;

            // Initialize the parameter
            Parameter param = null;
            Autodesk.Revit.DB.Mechanical.Space space = null;
            Autodesk.Revit.DB.Architecture.Room room = null;

            // TypeParam on an instance reads the type's parameters; when the element is itself a
            // type, TypeParam falls to the next branch and reads its own parameters, like
            // InstanceParam.
            if (m_item.type == CRevConfigItemType.TypeParam && ElementBase.IsInstance(m_element.element))
            {
                m_element.TypeParameters.getParameter(ref param, m_item.parameterRef);
            }
            else if (m_item.type == CRevConfigItemType.InstanceParam || m_item.type == CRevConfigItemType.TypeParam)
            {
                m_element.Parameters.getParameter(ref param, m_item.parameterRef);
            }
            else if (m_item.type == CRevConfigItemType.HostTypeParam || m_item.type == CRevConfigItemType.HostInstanceParam)
            {
                host = null;
                // Project Information is taken from the document directly, so it needs no family
                // instance; every other host requires one.
                bool isProjInfo = m_item.category == (int)BuiltInCategory.OST_ProjectInformation;
                if (isProjInfo)			// Special handling for Project Information parameters
                    host = m_element.ApiElement.Document.ProjectInformation;
                else if (m_element.famInstance == null)
                {
                    m_lastResult = MergeMessageCodes.HostNotSupported;
                    return null; // only FamilyInstances model their hosts
                }

                // Project Information skips both lookups. Rooms uses TryGetRoom, and any other
                // category uses TryGetSpace, taking the space's Zone for HVAC zones and the space
                // itself otherwise.
                if (m_item.category == (int)BuiltInCategory.OST_Rooms)
                {
                    room = null;
                    m_element.famInstance.TryGetRoom(out room);
                    host = room;
                }
                else if (!isProjInfo)
                {
                    space = null;
                    m_element.famInstance.TryGetSpace(out space);
                    if (space != null && m_item.category == (int)BuiltInCategory.OST_HVAC_Zones)
                        host = space.Zone;
                    else
                        host = space;
                }

                // HostTypeParam swaps the host for its type element, so the parameter is read from
                // the type of the room, space, zone or project information.
                if (host != null && m_item.type == CRevConfigItemType.HostTypeParam)
                    host = m_element.element.Document.GetElement(host.GetTypeId());

                if (host == null)
                {
                    m_lastResult = MergeMessageCodes.HostElementNotFound;
                    return null;
                }
                // The parameter wrapper is disposed right after the single lookup.
                using (CElementParameters macElemParams = new CElementParameters(host))
                {
                    macElemParams.getParameter(ref param, m_item.parameterRef);
                }
            }
            else if (m_item.type == CRevConfigItemType.SystemTypeParam || m_item.type == CRevConfigItemType.SystemInstanceParam)
            {
                // System kinds are handled only by CRevConfigItemMultiValue, which collects
                // several parameters instead of one.
                throw new InvalidOperationException("System parameters not supported by the CRevConfigItemValue. The CRevConfigItemMultiValue ought to be used.");
            }
            else if (m_item.type == CRevConfigItemType.Formula)
            {
                // See whether its the element itself
                if (ElementBase.IsInstance(m_element.element))
                    m_element.Parameters.getParameter(ref param, m_item.parameterRef);
                else
                    m_element.TypeParameters.getParameter(ref param, m_item.parameterRef);
            }
            else
            {
                throw new InvalidOperationException("Unknown configuration item type");
            }
            // Branches that found no parameter end here as SourceParamNotFound; the earlier host
            // returns keep their more specific codes.
            if (param == null)
            {
                m_lastResult = MergeMessageCodes.SourceParamNotFound;
            }
            return param;
        }
    }

    /// <summary>
    /// Conf item value handling to support multiple values (system params)
    /// </summary>
    public partial class CRevConfigItemMultiValue : CRevConfigItemValue
    {
        #region public interface
        public CRevConfigItemMultiValue(CRevElement elem, CRevParameterConfigItem item)
            : base(elem, item)
        {
        }
        #endregion // public interface

        #region protected helpers
        /// <summary>
        /// Non-system items use the single-parameter base path; system items gather a parameter
        /// list and join its distinct non-empty values.
        /// </summary>
        protected override bool getParameterValue(ref string val)
        {
            string paramVal;
            List<Parameter> paramList = null;

            if (!m_item.isSystemParameter)
            {
                GC.KeepAlive(this);
                return base.getParameterValue(ref val);
            }
            paramList = fetchSourceParameters();

			// No parameters means failure, with val untouched.
			if (paramList == null || paramList.Count == 0)
            {
                GC.KeepAlive(this);
                return false;
            }

            // Only for system parameters support multiple values
            // Clear
            val = string.Empty;
            string sep;
            // A null separator joins values with nothing between them, so "A" and "B" become "AB".
            if (null == m_item.valueSeparator)
                sep = string.Empty;
            else
                sep = m_item.valueSeparator;

            List<string> vals = new List<string>();
            foreach (Parameter param in paramList)
            {
                paramVal = null;
                getParameterValue(param, ref paramVal);
                // Skips empty strings and exact duplicates and keeps first-seen order: values "A",
                // "", "B", "A" with separator ", " give "A, B".
                if (string.IsNullOrEmpty(paramVal) || vals.Contains(paramVal))
                    continue;

                if (string.IsNullOrEmpty(val))
                    val = paramVal;
                else
                    val = string.Format("{0}{1}{2}", val, sep, paramVal);
                vals.Add(paramVal);
            }

            GC.KeepAlive(this);
            // True even when every value was empty, in which case val is an empty string.
            return true;
        }
        #endregion //protected helpers
    }

}
