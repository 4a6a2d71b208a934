/*
 * Defines product properties that hold a typed value and a default, and bind that value to one
 * Revit element parameter. The parameter is chosen by one of four keys: a built-in parameter, a
 * shared parameter id, a non-shared parameter id, or a parameter name. The abstract base keeps
 * flags for default preference and restoring from memory, plus the group, title and update mode.
 * The generic layer tracks whether the value still equals its default.
 * CRevProductParameterProperty picks a key in its init overloads, then reads and writes in a fixed
 * order: built-in first, then a nonzero shared id, then a nonzero non-shared id, then the name.
 * Subclasses handle strings, int-backed booleans, element ids stored as long, and doubles with
 * unit conversion and a min/max range.
 */
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using System;
using System.Collections.Generic;
using System.Text;

namespace Welvidor.BelviLix
{
    /// <summary>
    /// Pairs a display text with a numeric id for list inputs. Instances are ordered by text1
    /// alone, so text2 and id never affect sorting.
    /// </summary>
    public class CRevInputSimpleListProperty : IComparable<CRevInputSimpleListProperty>
    {
        public CRevInputSimpleListProperty(string str, long idValue) { text1 = str; id = idValue; }

        public CRevInputSimpleListProperty()
        {
        }

        public string text1 { get; set; }

        public string text2 { get; set; }

        public void set(string str, long idValue) { text1 = str; id = idValue; }

        public long id { get; set; }

        /// <summary>
        /// A null other returns 1, which places this instance after null. string.Compare is
        /// culture-sensitive, and a null text1 sorts before any non-null text. Two items with equal
        /// text1 compare as 0 even when their ids differ.
        /// </summary>
        public virtual int CompareTo(CRevInputSimpleListProperty other)
        {
            if (other == null) return 1;

            int result = string.Compare(text1, other.text1);
            GC.KeepAlive(this);
            return result;
        }
    }

    /// <summary>
    /// Holds the settings every property shares: preferences for the default value and for
    /// restoring from memory, group and title, update mode and UI visibility. The init overloads of
    /// CRevProductParameterProperty give m_guid a fresh Guid per instance.
    /// </summary>
    public abstract class CRevProductPropertyBase : IRevElementApplicable
    {
        public bool defaultValuePreferred { get; set; }

        /// <summary>
        /// Default value is preferred, however if value is held in memory - replace it with default value
        /// </summary>
        public bool defaultValuePreferredWithMerge { get; set; }

        /// <summary>
        /// Sets the group name and the merge flag together, and overwrites any earlier groupName.
        /// </summary>
        public void setDefaultValuePreferredWithMerge(string group)
        {
            groupName = group;
            defaultValuePreferredWithMerge = true;
        }

        public bool alwaysRestoreFromMemory { get; set; }

        public bool neverRestoreFromMemory { get; set; }

        public string groupName { get; set; }

        public bool isEmptyOrDefault { get; set; }

        public PropertyUpdateMode updateMode { get; set; }

        public bool isProjectSpecific { get; set; }

        public abstract bool applyToElement(Element element);

        public CRevProductPropertyBase referenceProperty { get; set; }

        public string title { get; set; }

        protected Guid m_guid;

        public Guid uniqueId { get { return m_guid; } }

        public int lousyId { get; set; } //This will put to trouble when more than 2^32 types of connectors used

        public bool isUIPropertyOnly { get; set; } //property/ parameter value writing and reading can be omitted

        public bool isHiddenProperty { get; set; } //File sender needs to know, not to show this property to the user in the dialogs
        
        /// <summary>
        /// Hook for resetting state. The base does nothing, and CRevProductProperty&lt;T&gt;
        /// overrides it to put the stored default back.
        /// </summary>
        public virtual void init()
        {
        }

        /// <summary>
        /// Linear search: each group whose name equals groupName is scanned for a property whose
        /// title matches. If the first matching group lacks the title, later groups with the same
        /// name are still searched. Both comparisons use ordinal, case-sensitive string equality.
        /// Null is returned when nothing matches, including for an empty list.
        /// </summary>
        public static CRevProductPropertyBase findProperty(List<CRevProductPropertyGroup> groups, string groupName, string title)
        {
            CRevProductPropertyGroup group = null;
            CRevProductPropertyBase property = null;

            foreach (CRevProductPropertyGroup outerGroup in groups)
            {
                group = outerGroup;
                if (group.name != groupName) continue;

                foreach (CRevProductPropertyBase innerProperty in group.properties)
                {
                    property = innerProperty;
                    if (property.title == title) return property;
                }
            }

            return null;
        }

        /// <summary>
        /// Every property starts as empty-or-default, with all preference, restore and hidden flags
        /// off and the PostInstall update mode. Derived constructors then set the title and the
        /// parameter key.
        /// </summary>
        protected CRevProductPropertyBase()
        {
            defaultValuePreferred = false;
            defaultValuePreferredWithMerge = false;
            isEmptyOrDefault = true;
            isProjectSpecific = false;
            alwaysRestoreFromMemory = false;
            neverRestoreFromMemory = false;
            isHiddenProperty = false;
            updateMode = PropertyUpdateMode.PostInstall;
        }
    }

    /// <summary>
    /// Adds a typed value and its stored default. isEmptyOrDefault records whether value still
    /// holds the default: assigning value clears the flag, and setDefaultValue sets it.
    /// </summary>
    public abstract class CRevProductProperty<T> : CRevProductPropertyBase
    {
        private T m_value;

        /// <summary>
        /// Any assignment marks the property as no longer empty-or-default, even one that stores
        /// the same value as the default.
        /// </summary>
        public T value { get { return m_value; } set { m_value = value; isEmptyOrDefault = false; } }
        private T m_defaultValue;

        public CRevProductProperty(string titleStr)
        {
            title = titleStr;
        }

        public CRevProductProperty() { }

        /// <summary>
        /// Order matters here. Assigning value clears isEmptyOrDefault, so the flag is set back to
        /// true last. The value is also kept in m_defaultValue so that init can reapply it.
        /// </summary>
        public void setDefaultValue(T val)
        {
            value = val;
            m_defaultValue = val;
            isEmptyOrDefault = true;
        }

        /// <summary>
        /// When either default-preference flag is set, the current value is dropped and the stored
        /// default is applied again. If setDefaultValue was never called, that default is
        /// default(T), e.g. null for string or 0 for double.
        /// </summary>
        public override void init()
        {
            if (defaultValuePreferred || defaultValuePreferredWithMerge)
            {
                setDefaultValue(m_defaultValue);
            }
        }
    }

    public partial class CRevProductParameterProperty<T> : CRevProductProperty<T>
    {
        public BuiltInParameter builtInParam { get; set; }

        public CSharedParamId sharedParam { get; set; }

        public CParamId nonSharedParam { get; set; }

        public string paramName { get; set; }

        public List<CRevInputSimpleListProperty> inputValues { get; set; }

        /// <summary>
        /// Returns the number of the key this property uses, in the same order as the read and
        /// write methods: built-in, then a nonzero shared id, then a nonzero non-shared id,
        /// otherwise 0. Example: a property built from shared id 42 returns 42 from the shared
        /// branch, although its non-shared id also holds 42.
        /// </summary>
        public int id
        {
            get
            {
                if (m_isBuiltIn)
                    return (int)builtInParam;

                if((int)sharedParam != 0)
                    return (int)sharedParam;

                if(nonSharedParam != 0)
                    return (int)nonSharedParam;

                return 0;
            }
        }

        /// <summary>
        /// Set to true only by the BuiltInParameter init overload. While true, builtInParam takes
        /// precedence over every other key.
        /// </summary>
        protected bool m_isBuiltIn;

        public bool isBuiltIn { get { return m_isBuiltIn; } }

        public CRevProductParameterProperty(string titleStr, BuiltInParameter bip) : base(titleStr)
        {
            init(titleStr, bip);
        }

        public CRevProductParameterProperty(string titleStr, CSharedParamId spi) : base(titleStr)
        {
            init(titleStr, spi);
        }

        public CRevProductParameterProperty(string titleStr, CParamId spi) : base(titleStr)
        {
            init(titleStr, spi);
        }

        public CRevProductParameterProperty(string titleStr, string paramName) : base(titleStr)
        {
            init(titleStr, paramName);
        }

        /// <summary>
        /// A title-only property gets an empty name and no numeric key. isUIPropertyOnly is set
        /// after init, because init clears it; as a result applyToElement reports success without
        /// writing anything.
        /// </summary>
        public CRevProductParameterProperty(string titleStr) : base(titleStr)
        {
            init(titleStr, string.Empty);
            isUIPropertyOnly = true;
        }

        /// <summary>
        /// Each init overload records one parameter key, assigns a fresh Guid and clears
        /// isUIPropertyOnly. The title argument goes unused because the base constructor already
        /// stored it. This overload also copies the enum's number into lousyId.
        /// </summary>
        public void init(string titleStr, BuiltInParameter bip)
        {
            builtInParam = bip;
            lousyId = (int)bip;
            m_isBuiltIn = true;
            m_guid = Guid.NewGuid();
            isUIPropertyOnly = false;
        }

        /// <summary>
        /// The same number is stored as the non-shared id too, but reads and writes test
        /// sharedParam first, so a nonzero shared id always wins. A zero shared id leaves both ids
        /// at zero, and dispatch falls through to the empty paramName.
        /// </summary>
        public void init(string titleStr, CSharedParamId spi)
        {
            sharedParam = spi;
            lousyId = (int)spi;
            nonSharedParam = (CParamId)spi;
            paramName = string.Empty;
            m_isBuiltIn = false;
            m_guid = Guid.NewGuid();
            isUIPropertyOnly = false;
        }

        /// <summary>
        /// Zeroing the shared id makes dispatch fall through to this non-shared id.
        /// </summary>
        public void init(string titleStr, CParamId spi)
        {
            sharedParam = (CSharedParamId)0;
            nonSharedParam = spi;
            lousyId = (int)spi;
            paramName = string.Empty;
            m_isBuiltIn = false;
            m_guid = Guid.NewGuid();
            isUIPropertyOnly = false;
        }

        /// <summary>
        /// Both numeric ids are zeroed so that reads and writes go by name. lousyId is left
        /// unchanged.
        /// </summary>
        public void init(string titleStr, string paramName)
        {
            sharedParam = (CSharedParamId)0;
            nonSharedParam = (CParamId)0;
            this.paramName = paramName;
            m_isBuiltIn = false;
            m_guid = Guid.NewGuid();
            isUIPropertyOnly = false;
        }

        /// <summary>
        /// Resolves the parameter name shown in Revit's UI. Unlike the read and write dispatch, a
        /// built-in key equal to INVALID is skipped and falls through to the shared id, the
        /// non-shared id, then paramName. Shared and non-shared names come from the CParamDefs
        /// instance for the document's application. Null is returned when no key is usable.
        /// </summary>
        public string getRevitUIParameterName(Document doc)
        {
            if (m_isBuiltIn && builtInParam != BuiltInParameter.INVALID) {
                string s = LabelUtils.GetLabelFor(builtInParam);
                GC.KeepAlive(this);
                return s;
            }
            if ((int)sharedParam != 0) {
                CParamDefs paramDefs = CParamDefs.instance(doc.Application);
                string s = paramDefs.definition(sharedParam).externalDefinition.Name;
                GC.KeepAlive(this);
                return s;
            }
            if (nonSharedParam != 0) {
                CParamDefs paramDefs = CParamDefs.instance(doc.Application);
                string s = paramDefs.definition(nonSharedParam).Name;
                GC.KeepAlive(this);
                return s;
            }
            if (!string.IsNullOrEmpty(paramName)) {
                GC.KeepAlive(this);
                return paramName;
            }
            return null;
        }

        /// <summary>
        /// A null element throws before the UI-only check. UI-only properties report success
        /// without touching the element; all others write the current value through
        /// applyValueToElement.
        /// </summary>
        public override bool applyToElement(Element element)
        {
            if (element == null) throw new ArgumentNullException("element");

            if(isUIPropertyOnly == true)
            {
                return true;
            }

            return applyValueToElement(element, value);
        }

        /// <summary>
        /// Virtual so that typed subclasses can convert between the stored T and the parameter's
        /// own type. The base passes T straight through to the key dispatch.
        /// </summary>
        public virtual bool readValueFrom(CRevElement instanceElem, ref T value)
        {
            if (instanceElem == null) throw new ArgumentNullException("instanceElem");

            return readParameterValueFrom(instanceElem, ref value);
        }

        /// <summary>
        /// TVal is separate from T so that subclasses can write a converted value, such as an
        /// ElementId or an internal-unit double, using the same key precedence as id.
        /// </summary>
        protected bool applyValueToElement<TVal>(Element element, TVal val)
        {
            if (m_isBuiltIn)
            {
                bool result = CElementParameters.setValue(element, builtInParam, val);
                GC.KeepAlive(this);
                return result;
            }
            else if ((int)sharedParam != 0)
            {
                bool result = CElementParameters.setValue(element, sharedParam, val);
                GC.KeepAlive(this);
                return result;
            }
            else if(nonSharedParam != 0)
            {
                bool result = CElementParameters.setValue(element, nonSharedParam, val);
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                bool result = CElementParameters.setValue(element, paramName, val);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// The read counterpart of applyValueToElement. It returns tryGetValue's result unchanged
        /// and leaves val to that call.
        /// </summary>
        protected bool readParameterValueFrom<TVal>(CRevElement instanceElem, ref TVal val)
        {
            if (m_isBuiltIn)
            {
                bool result = instanceElem.Parameters.tryGetValue(builtInParam, ref val);
                GC.KeepAlive(this);
                return result;
            }
            else if ((int)sharedParam != 0)
            {
                bool result = instanceElem.Parameters.tryGetValue(sharedParam, ref val);
                GC.KeepAlive(this);
                return result;
            }
            else if(nonSharedParam != 0)
            {
                bool result = instanceElem.Parameters.tryGetValue(nonSharedParam, ref val);
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                bool result = instanceElem.Parameters.tryGetValue(paramName, ref val);
                GC.KeepAlive(this);
                return result;
            }
        }

    }

    /// <summary>
    /// Concrete string property. Each constructor forwards to the base overload for the matching
    /// key type.
    /// </summary>
    public class CRevProductStringParameterProperty : CRevProductParameterProperty<string>
    {
        public CRevProductStringParameterProperty(string titleStr) : base(titleStr) { }

        public CRevProductStringParameterProperty(string titleStr, string paramName) : base(titleStr, paramName) { }

        public CRevProductStringParameterProperty(string titleStr, CParamId cpi) : base(titleStr, cpi) { }

        public CRevProductStringParameterProperty(string titleStr, CSharedParamId spi) : base(titleStr, spi) { }

        public CRevProductStringParameterProperty(string titleStr, BuiltInParameter bip) : base(titleStr, bip) { }
    }

    public class CRevProductConstantStringParameterProperty : CRevProductStringParameterProperty
    {
        public CRevProductConstantStringParameterProperty(string titleStr) : base(titleStr) { }

        public CRevProductConstantStringParameterProperty(string titleStr, string paramName) : base(titleStr, paramName) { }

        public CRevProductConstantStringParameterProperty(string titleStr, CParamId cpi) : base(titleStr, cpi) { }

        public CRevProductConstantStringParameterProperty(string titleStr, CSharedParamId spi) : base(titleStr, spi) { }

        public CRevProductConstantStringParameterProperty(string titleStr, BuiltInParameter bip) : base(titleStr, bip) { }

    }

    /// <summary>
    /// Stores its value as int rather than bool, so an int is what reaches the parameter helpers on
    /// both read and write.
    /// </summary>
    public class CRevProductBooleanParameterProperty : CRevProductParameterProperty<int>
    {
        public CRevProductBooleanParameterProperty(string titleStr) : base(titleStr) { }

        public CRevProductBooleanParameterProperty(string titleStr, string paramName) : base(titleStr, paramName) { }

        public CRevProductBooleanParameterProperty(string titleStr, CParamId cpi) : base(titleStr, cpi) { }

        public CRevProductBooleanParameterProperty(string titleStr, CSharedParamId spi) : base(titleStr, spi) { }

        public CRevProductBooleanParameterProperty(string titleStr, BuiltInParameter bip) : base(titleStr, bip) { }
    }

    /// <summary>
    /// Keeps an element id as a long and converts it at the parameter boundary. Only a built-in
    /// parameter key can be given.
    /// </summary>
    public class CRevProductElementIdParameterProperty : CRevProductParameterProperty<long>
    {
        public CRevProductElementIdParameterProperty(string titleStr, BuiltInParameter bip) : base(titleStr, bip) { }

        public override bool applyToElement(Element element)
        {
            if (element == null) throw new ArgumentNullException("element");

            if (isUIPropertyOnly == true)
            {
                return true;
            }

            // The long is wrapped with ElemId.Create, because the parameter expects an ElementId
            // rather than a number.
            bool result = applyValueToElement(element, ElemId.Create(value));
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Reads into a local ElementId and copies its numeric value out only when the read
        /// succeeds and yields a non-null id. In every other case value is left untouched and false
        /// is returned.
        /// </summary>
        public override bool readValueFrom(CRevElement instanceElem, ref long value)
        {
            ElementId valueElement = null;
            if (instanceElem == null) throw new ArgumentNullException("instanceElem");
            valueElement = null;

            if (readParameterValueFrom(instanceElem, ref valueElement) && valueElement != null)
            {
                value = ElemId.GetValue(valueElement);
                GC.KeepAlive(this);
                return true;
            }
            return false;
        }

    }

    /// <summary>
    /// A numeric property tied to a unit built from the given spec, with an optional min/max range.
    /// Each constructor starts with min and max at 0 and every option flag off.
    /// </summary>
    public class CRevProductDoubleParameterProperty : CRevProductParameterProperty<double>
    {

        public CRevProductDoubleParameterProperty(string titleStr, ForgeTypeId spec) : base(titleStr)
        {
            m_max = 0;
            m_min = 0;
            m_unit = new CRevUnit(spec);
            m_isOptional = false;
            m_ignoreOptional = false;
            m_useSpecialUnits = false;
        }

        public CRevProductDoubleParameterProperty(string titleStr, string paramName, ForgeTypeId spec) : base(titleStr, paramName)
        {
            m_max = 0;
            m_min = 0;
            m_unit = new CRevUnit(spec);
            m_isOptional = false;
            m_ignoreOptional = false;
            m_useSpecialUnits = false;
        }

        public CRevProductDoubleParameterProperty(string titleStr, CParamId cpi, ForgeTypeId spec) : base(titleStr, cpi)
        {
            m_max = 0;
            m_min = 0;
            m_unit = new CRevUnit(spec);
            m_isOptional = false;
            m_ignoreOptional = false;
            m_useSpecialUnits = false;
        }

        public CRevProductDoubleParameterProperty(string titleStr, CSharedParamId spi, ForgeTypeId spec) : base(titleStr, spi)
        {
            m_max = 0;
            m_min = 0;
            m_unit = new CRevUnit(spec);
            m_isOptional = false;
            m_ignoreOptional = false;
            m_useSpecialUnits = false;
        }

        public CRevProductDoubleParameterProperty(string titleStr, BuiltInParameter bip, ForgeTypeId spec) : base(titleStr, bip)
        {
            m_max = 0;
            m_min = 0;
            m_unit = new CRevUnit(spec);
            m_isOptional = false;
            m_ignoreOptional = false;
            m_useSpecialUnits = false;
        }

        private CRevUnit m_unit;

        private double m_min;

        private double m_max;

        private bool m_isOptional;

        private bool m_useSpecialUnits;

        private string m_tooltip;

        private bool m_ignoreOptional;
        /// <summary>
        /// Converts value into Revit's internal units using the spec's default unit, or returns the
        /// raw value when there is none. With useSpecialUnits on and id equal to 2090 or 2525, the
        /// value is first divided by 1000: for example, 1500 becomes 1.5 before conversion.
        /// </summary>
        public double revitUnitValue
        {
            get
            {
                double result = value;
                ForgeTypeId resultUnit = null;
                resultUnit = m_unit.defaultUnit;
                if (resultUnit == null) {
                    GC.KeepAlive(this);
                    return result;
                }
                if(m_useSpecialUnits)
                {
                    if(id == 2090 || id == 2525)
                    {
                        result /= 1000;
                    }
                }
                result = UnitUtils.ConvertToInternalUnits(result, resultUnit);
                GC.KeepAlive(this);
                return result;
            }
        }

        public CRevUnit unit { get { return m_unit; } }

        /// <summary>
        /// Min and max both at 0 count as unset, so a range of exactly [0, 0] looks the same as no
        /// range.
        /// </summary>
        public bool minMaxSet
        {
            get
            {
                if (m_min == 0 && m_max == 0) { return false; }
                else { return true; }
            }
        }

        public bool unitsAssigned
        {
            get
            {
                if (m_unit != null && m_unit.uiUnit != null && m_unit.specTypeId != null)
                {
                    GC.KeepAlive(this);
                    return true;
                }
                else return false;
            }
        }

        public double minValue { get { return m_min; } }

        public double maxValue { get { return m_max; } }

        /// <summary>
        /// Throws when min exceeds max. Equal bounds are accepted.
        /// </summary>
        public void setMinMax(double min, double max)
        {
            if (min > max) throw new ArgumentException("Min must be smaller or equal to max.");
            m_min = min;
            m_max = max;
        }

        /// <summary>
        /// Leaves the range open at the top by using double.MaxValue as max.
        /// </summary>
        public void setMin(double min)
        {
            setMinMax(min, double.MaxValue);
        }

        public bool isValueOptional { get { return m_isOptional; } set { m_isOptional = value; } }

        public bool useSpecialUnits { get { return m_useSpecialUnits; } set { m_useSpecialUnits = value; } }

        public bool ignoreOptional { get { return m_ignoreOptional; } set { m_ignoreOptional = value; } }

        /// <summary>
        /// With no default unit, falls back to the generic read. Otherwise that unit is passed to
        /// tryGetValue under the usual key precedence. value is written only on success; on failure
        /// it keeps what the caller passed in.
        /// </summary>
        public override bool readValueFrom(CRevElement instanceElem, ref double value)
        {
            double result = 0;

            if (instanceElem == null) throw new ArgumentNullException("instanceElem");

            var unit = m_unit.defaultUnit;
            if (unit == null) {
                GC.KeepAlive(this);
                return base.readValueFrom(instanceElem, ref value);
            }
            if(m_isBuiltIn)
            {
                if (instanceElem.Parameters.tryGetValue(builtInParam, ref result, unit))
                {
                    value = result;
                    GC.KeepAlive(this);
                    return true;
                }
            }
            else if((int)sharedParam != 0)
            {
                if (instanceElem.Parameters.tryGetValue(sharedParam, ref result, unit))
                {
                    value = result;
                    GC.KeepAlive(this);
                    return true;
                }
            }
            else if(nonSharedParam != 0)
            {
                if (instanceElem.Parameters.tryGetValue(nonSharedParam, ref result, unit))
                {
                    value = result;
                    GC.KeepAlive(this);
                    return true;
                }
            }
            else
            {
                if (instanceElem.Parameters.tryGetValue(paramName, ref result, unit))
                {
                    value = result;
                    GC.KeepAlive(this);
                    return true;
                }
            }

            return false;
        }

        public override bool applyToElement(Element element)
        {
            if (element == null) throw new ArgumentNullException("element");

            if(isUIPropertyOnly == true)
            {
                return true;
            }

            //Ignore values that are too small. Use default value instead.
            if (isValueOptional && value < m_min) return true;

            // With no default unit, the raw value is written through the generic path.
            if (m_unit.defaultUnit == null) {
                GC.KeepAlive(this);
                return base.applyToElement(element);
            }
            // Otherwise revitUnitValue, the internal-unit form, is written under the usual key
            // precedence.
            if (m_isBuiltIn)
            {
                bool result = CElementParameters.setValue(element, builtInParam, revitUnitValue);
                GC.KeepAlive(this);
                return result;
            }
            else if ((int)sharedParam != 0)
            {
                bool result = CElementParameters.setValue(element, sharedParam, revitUnitValue);
                GC.KeepAlive(this);
                return result;
            }
            else if(nonSharedParam != 0)
            {
                bool result = CElementParameters.setValue(element, nonSharedParam, revitUnitValue);
                GC.KeepAlive(this);
                return result;
            }
            else
            {
                bool result = CElementParameters.setValue(element, paramName, revitUnitValue);
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Converts val from unit dui into the spec's default unit before storing it as the
        /// default. This keeps value and default in that unit, which revitUnitValue later turns
        /// into internal units.
        /// </summary>
        public void setDefaultValue(double val, ForgeTypeId dui)
        {
            double converted = UnitUtils.Convert(val, dui, m_unit.defaultUnit);
            setDefaultValue(converted);
        }
    }

    /// <summary>
    /// A double property keyed on BuiltInParameter.INVALID, which still marks it as built-in.
    /// connectorId carries a separate connector number.
    /// </summary>
    public class CRevMappedConnectorProperty : CRevProductDoubleParameterProperty
    {
        public CRevMappedConnectorProperty(string titleStr, int revitConnectorId, ForgeTypeId spec) : base(titleStr, BuiltInParameter.INVALID, spec)
        {
            connectorId = revitConnectorId;
        }

        public int connectorId { get; set; }


    }
}
