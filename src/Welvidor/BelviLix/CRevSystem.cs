/*
 * Wraps one Revit MEP system (duct or piping) and its system type, so callers can query and edit
 * the system without touching the Revit objects directly. Instance members read the two protected
 * Revit references, cache the member element set and a numeric system type code, and classify the
 * system by category, classification and terminal content. The static helpers collect and filter
 * systems, group elements by system or by a shared system-code parameter, and compare system types
 * between curves and devices. Most queries funnel through the static elements method, which turns
 * unreadable systems into empty sets.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Collections;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using ArgumentNullException = System.ArgumentNullException;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI;
using Welvidor.WPFAPI.Utils;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
    public partial class CRevSystem : ElementBase, IDisposable 
    {
        /// <summary>
        /// The wrapped Revit system; canSetBaseEquipment, removeBaseEquipment and the instance
        /// isTemporary read it directly, and isTemporary needs it to be set.
        /// </summary>
        protected Autodesk.Revit.DB.MEPSystem m_mepSystem;
        /// <summary>
        /// Type of the wrapped system; classification, category tests, disciplineId and
        /// getTemperature all read it without a null check, so it must be set before they are used.
        /// </summary>
        protected Autodesk.Revit.DB.MEPSystemType m_mepSystemType;

        /// <summary>
        /// Returned as-is by name and compared by sortByName when system lists are ordered.
        /// </summary>
        protected string m_name;
        protected string m_code;
        /// <summary>
        /// Cached numeric system type code; 0 means not yet computed, and the systemTypeQpd
        /// property fills it on first read.
        /// </summary>
        protected int m_systemTypeQpd;
        /// <summary>
        /// Starts as InvalidElementId in the constructor.
        /// </summary>
        protected ElementId m_systemId;
        /// <summary>
        /// Lazily filled member set; null means not yet loaded, and elementsInSystem fills it on
        /// first use.
        /// </summary>
        protected ElementSet m_elements;

        /// <summary>
        /// Called by Dispose(bool) only on the disposing path.
        /// </summary>
        private void releaseResources()
        {
        }

        public string name
        {
            get
            {
                return m_name;
            }
        }


        public string code
        {
            get
            {
                return m_code;
            }
        }

        /// <summary>
        /// Loads the system's members once and caches them in m_elements, so later calls return the
        /// same ElementSet instance and any change a caller makes to it is seen by every later
        /// caller.
        /// </summary>
        public ElementSet elementsInSystem
        {
            get
            {
                IEnumerator enum_ = null;
                ElementSet result;
                checked
                {
                    // A null cache with no wrapped system is not cached: each such call builds a
                    // fresh empty set, and a later call loads members if a system has been
                    // assigned by then.
                    if (m_elements == null)
                    {
                        if (mepSystem != null)
                        {
                            m_elements = new ElementSet();
                            // Goes through the static elements helper, so an empty or unreadable
                            // system yields an empty set here rather than an exception.
                            enum_ = elements(mepSystem).GetEnumerator();
                            try
                            {
                                for (; enum_.MoveNext(); )
                                {
                                    Element elem = (Element)enum_.Current;
                                    m_elements.Insert(elem);
                                }
                            }
                            finally
                            {
                                // Disposes the enumerator only when it implements IDisposable,
                                // which the non-generic IEnumerator does not require.
                                IDisposable disposable = enum_ as IDisposable;
                                if (disposable != null)
                                {
                                    disposable.Dispose();
                                }
                            }
                            // Keeps this instance reachable until the members have been copied
                            // into the cache.
                            GC.KeepAlive(this);
                            result = m_elements;
                        }
                        else
                        {
                            result = new ElementSet();
                        }
                    }
                    else
                    {
                        result = m_elements;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Computes the type code through getSystemTypeQpd on first read and caches it.
        /// </summary>
        public int systemTypeQpd
        {
            get
            {
                checked
                {
                    // If getSystemTypeQpd returns 0, nothing is cached and the code is computed
                    // again on every read.
                    if (m_systemTypeQpd == 0)
                    {
                        m_systemTypeQpd = getSystemTypeQpd();
                    }
                    return m_systemTypeQpd;
                }
            }
        }

        /// <summary>
        /// True only when a system is wrapped, it has no base equipment yet, and hasTerminals finds
        /// at least one terminal among its members; loading the members is skipped when base
        /// equipment already exists.
        /// </summary>
        public bool canSetBaseEquipment
        {
            get
            {
                bool result;
                if (m_mepSystem == null)
                {
                    result = false;
                }
                else if (m_mepSystem.BaseEquipment == null && hasTerminals())
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        public MEPSystem mepSystem
        {
            get
            {
                return m_mepSystem;
            }
        }

        public MEPSystemType mepSystemType
        {
            get
            {
                return m_mepSystemType;
            }
        }

        /// <summary>
        /// Reads the classification from the system type each call, so it always reflects the
        /// current type.
        /// </summary>
        public MEPSystemClassification mepSystemClassification
        {
            get
            {
                checked
                {
                    MEPSystemClassification result = m_mepSystemType.SystemClassification;
                    GC.KeepAlive(this);
                    return result;
                }
            }
        }

        /// <summary>
        /// Compares the type's category against the duct system category, so a type in any other
        /// category, including piping, gives false.
        /// </summary>
        public bool isMechanical
        {
            get
            {
                bool result;
                if (Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(m_mepSystemType.Category.Id) == BuiltInCategory.OST_DuctSystem)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                bool flag2 = result;
                GC.KeepAlive(this);
                result = flag2;
                return result;
            }
        }

        /// <summary>
        /// Same test as isMechanical but against the piping system category; a type is never both
        /// mechanical and piping.
        /// </summary>
        public bool isPiping
        {
            get
            {
                bool result;
                if (Welvidor.RevitAPI.Element.ElemId.GetCategoryValue(m_mepSystemType.Category.Id) == BuiltInCategory.OST_PipingSystem)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                bool flag2 = result;
                GC.KeepAlive(this);
                result = flag2;
                return result;
            }
        }

        /// <summary>
        /// Reads m_systemTypeQpd directly rather than the systemTypeQpd property, so the result
        /// depends on what the field holds at that moment, which is 0, giving false, until it has
        /// been set.
        /// </summary>
        public bool isCooling
        {
            get
            {
                bool result;
                if (m_systemTypeQpd == 13 || m_systemTypeQpd == 15)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Groups the integer value of the system classification into one of five discipline
        /// values, for example 16 gives 4 and 32 gives 64.
        /// </summary>
        public int disciplineId()
        {
            checked
            {
                int result;
                // Switches on the integer value of the enum, so it depends on the numeric values
                // of MEPSystemClassification.
                switch ((int)mepSystemType.SystemClassification)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        result = 1;
                        break;
                    case 5:
                    case 6:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 27:
                    case 30:
                    case 31:
                        result = 8;
                        break;
                    case 7:
                    case 8:
                    case 17:
                    case 19:
                    case 20:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                        result = 2;
                        break;
                    case 16:
                        result = 4;
                        break;
                    case 32:
                        result = 64;
                        break;
                    // Any value not listed, such as 15 or 18, falls through to 0.
                    default:
                        result = 0;
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Clears the base equipment connector, which changes the document, so the Revit API
        /// requires an open transaction around this call.
        /// </summary>
        public void removeBaseEquipment()
        {
            checked
            {
                PipingSystem pipSys = null;
                MechanicalSystem mecSys = null;
                pipSys = null;
                // The category test picks the cast: a system type that is not in the duct category
                // is treated as piping.
                if (isMechanical)
                {
                    mecSys = (m_mepSystem as MechanicalSystem);
                    if (mecSys != null)
                    {
                        mecSys.BaseEquipmentConnector = null;
                    }
                }
                else
                {
                    // If the system is not a PipingSystem the cast gives null and the call does
                    // nothing.
                    pipSys = (m_mepSystem as PipingSystem);
                    if (pipSys != null)
                    {
                        pipSys.BaseEquipmentConnector = null;
                    }
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// A connector counts as part of the system only when its owner is a member and the
        /// connector is one of that owner's end connectors.
        /// </summary>
        public bool contains(CRevConnector connector)
        {
            checked
            {
                bool result;
                CRevElement masterElement = null;
                ElementSet elems = null;
                masterElement = null;
                elems = elementsInSystem;
                // Checking membership first avoids building a CRevElement wrapper for owners
                // outside the system.
                if (elems.Contains(connector.owner))
                {
                    // The wrapper is disposed when the using block ends, including on both early
                    // returns.
                    using (CRevElement masterElement2 = new CRevElement(connector.owner))
                    {
                        masterElement = masterElement2;
                        if (!masterElement.endConnectors.contains(connector))
                        {
                            result = false;
                            return result;
                        }
                        GC.KeepAlive(this);
                        result = true;
                        return result;
                    }
                }
                result = false;
                return result;
            }
        }

        /// <summary>
        /// Membership test against the cached member set, so it loads the members on first use.
        /// </summary>
        public bool contains(Element element)
        {
            bool result;
            checked
            {
                bool found = elementsInSystem.Contains(element);
                GC.KeepAlive(this);
                result = found;
            }
            return result;
        }

        /// <summary>
        /// Stops at the first terminal member found, so a large system with an early terminal is
        /// scanned only partly.
        /// </summary>
        public bool hasTerminals()
        {
            checked
            {
                IEnumerator enum_ = null;
                bool result;
                enum_ = elementsInSystem.GetEnumerator();
                try
                {
                    while (enum_.MoveNext())
                    {
                        Element elt = (Element)enum_.Current;
                        if (isTerminalElement(elt))
                        {
                            GC.KeepAlive(this);
                            result = true;
                            return result;
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enum_ as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                GC.KeepAlive(this);
                result = false;
                return result;
            }
        }

        /// <summary>
        /// An element is a terminal when its 64-bit category id equals one of four fixed category
        /// ids; any other category, including one that cannot be resolved, gives false.
        /// </summary>
        public static bool isTerminalElement(Element elem)
        {
            long cat = CategoryOf64(elem);
            bool result;
            if (cat == -2001140L || cat == -2008013L || cat == -2001160L || cat == -2008099L)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Static form of isTemporary for a raw Revit system: temporary means no terminal member
        /// and no base equipment.
        /// </summary>
        public static bool isTemporary(MEPSystem mepSystem)
        {
            checked
            {
                IEnumerator enum_ = null;

                bool anyTerminalElemCat = false;
                enum_ = elements(mepSystem).GetEnumerator();
                try
                {
                    while (enum_.MoveNext())
                    {
                        Element elt = (Element)enum_.Current;
                        if (isTerminalElement(elt))
                        {
                            anyTerminalElemCat = true;
                            break;
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enum_ as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                // The terminal scan runs first, so BaseEquipment is read only after the member
                // loop has finished.
                if (!anyTerminalElemCat && mepSystem.BaseEquipment == null)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Instance form using the cached members; a system with neither terminals nor base
        /// equipment counts as temporary, and mechanicalSystems and pipingSystems can filter such
        /// systems out.
        /// </summary>
        public bool isTemporary()
        {
            checked
            {
                bool result;
                if (!hasTerminals() && m_mepSystem.BaseEquipment == null)
                {
                    GC.KeepAlive(this);
                    result = true;
                    return result;
                }
                result = false;
                return result;
            }
        }

        /// <summary>
        /// Scans the supplied set instead of this system's members, so it works on any ElementSet
        /// the caller passes in.
        /// </summary>
        public List<CRevElement> terminals(ElementSet elementsInSystems)
        {
            checked
            {
                IEnumerator enum_ = null;
                Element elt = null;
                List<CRevElement> result = null;
                enum_ = null;
                elt = null;
                result = new List<CRevElement>();
                enum_ = elementsInSystems.GetEnumerator();
                CRevElement term;
                try
                {
                    while (enum_.MoveNext())
                    {
                        elt = (Element)enum_.Current;
                        if (isTerminalElement(elt))
                        {
                            term = new CRevElement(elt);
                            result.Add(term);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enum_ as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Same as the overload above but applied to this system's cached members.
        /// </summary>
        public List<CRevElement> terminals()
        {
            checked
            {
                IEnumerator enum_ = null;
                Element elt = null;
                List<CRevElement> result = null;
                enum_ = null;
                elt = null;
                result = new List<CRevElement>();
                enum_ = elementsInSystem.GetEnumerator();
                CRevElement term;
                try
                {
                    while (enum_.MoveNext())
                    {
                        elt = (Element)enum_.Current;
                        if (isTerminalElement(elt))
                        {
                            term = new CRevElement(elt);
                            result.Add(term);
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enum_ as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                GC.KeepAlive(this);
                return result;
            }
        }

        /// <summary>
        /// Returns true and writes the fluid temperature in degrees Celsius only for piping systems
        /// with a PipingSystemType; otherwise it returns false and leaves temperature unchanged.
        /// </summary>
        public bool getTemperature(ref double temperature)
        {
            checked
            {
                bool result;
                PipingSystemType pipSysType = null;
                // Two classification values are excluded even when the system is piping, and both
                // checks re-read the classification from the type.
                if (isPiping && (int)mepSystemClassification != 23 && (int)mepSystemClassification != 22)
                {
                    pipSysType = (m_mepSystemType as PipingSystemType);
                    if (pipSysType != null)
                    {
                        // Revit stores temperature in internal units, so it is converted to
                        // Celsius before it is handed back.
                        temperature = UnitUtils.ConvertFromInternalUnits(pipSysType.FluidTemperature, UnitTypeId.Celsius);
                        GC.KeepAlive(this);
                        result = true;
                        return result;
                    }
                }
                result = false;
                return result;
            }
        }

        /// <summary>
        /// True when the system on the curve's first end connector has a system type whose name
        /// matches the type name of any system in the list; types are matched by name, not by
        /// element id.
        /// </summary>
        public static bool belongsToSameSystemType(CRevCurveElement curve, List<CRevSystem> systems)
        {
            checked
            {
                bool result;
                CRevSystem curveSys = null;
                CRevSystem reqSys = null;
                curveSys = null;
                reqSys = null;
                // Wraps the connector's system through create; a null result, for example when the
                // connector has no system, makes the curve match nothing.
                curveSys = create(curve.endConnectors.op_Subscript(0).MEPSystem);
                if (curveSys == null)
                {
                    result = false;
                    return result;
                }
                using (List<CRevSystem>.Enumerator enum_ = systems.GetEnumerator())
                {
                    while (enum_.MoveNext())
                    {
                        reqSys = enum_.Current;
                        // Returns on the first name match, so the order of the list does not
                        // affect the outcome.
                        if (reqSys.mepSystemType.Name == curveSys.mepSystemType.Name)
                        {
                            result = true;
                            return result;
                        }
                    }
                }
                result = false;
                return result;
            }
        }

        /// <summary>
        /// Compares a curve and a device through system types of the classification found on the
        /// curve's first connector.
        /// </summary>
        public static bool belongsToSameSystemType(CRevCurveElement curve, CRevProductElement device)
        {
            checked
            {
                bool result;
                List<MEPSystemType> deviceSysTypes = null;
                List<MEPSystemType> curveSysTypes = null;
                deviceSysTypes = null;
                curveSysTypes = null;
                // The classification is taken from connector 0 only, and the same value filters
                // both sides.
                int sysClass = curve.connectors.connectorAt(0).systemClassification();
                deviceSysTypes = device.connectors.systemTypesBySystemClassification(sysClass);
                curveSysTypes = curve.connectors.systemTypesBySystemClassification(sysClass);
                // If either side has no system type for that classification, the pair never
                // matches.
                if (deviceSysTypes.Count == 0 || curveSysTypes.Count == 0)
                {
                    result = false;
                    return result;
                }
                using (List<MEPSystemType>.Enumerator enum_ = deviceSysTypes.GetEnumerator())
                {
                    while (enum_.MoveNext())
                    {
                        MEPSystemType devSysType = enum_.Current;
                        // Each device type is compared only with the curve's first type, by name;
                        // for example, curve types [A, B] and device types [B] give false.
                        if (devSysType.Name == curveSysTypes[0].Name)
                        {
                            result = true;
                            return result;
                        }
                    }
                }
                result = false;
                return result;
            }
        }
        /// <summary>
        /// Scans instances of the allowed categories and keeps those whose system-code shared
        /// parameter holds exactly systemCode.
        /// </summary>
        public static List<Element> elementsByElectricalSystemCode(Document doc, string systemCode, List<BuiltInCategory> allowedCategories)
        {
            List<Element> result = null;
            string srvCode = null;
            result = new List<Element>();
            List<Element> resultElements = ElementIter.ElementInstances(doc, allowedCategories);
            foreach (Element reqElem in resultElements)
            {
                // Reset on each pass so that a failed read cannot leave the previous element's
                // code in place.
                srvCode = string.Empty;
                // string.Equals(string) is an ordinal, case-sensitive comparison, and the
                // parameter must both be readable as a string and match.
                if (CElementParameters.tryGetValue<string>(reqElem, CSharedParamId.MC_SYSTEM_CODE, ref srvCode) && systemCode.Equals(srvCode))
                {
                    result.Add(reqElem);
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the system reached through the element's end connectors in the given domains, asks
        /// the user when more than one is found, and returns that system's network elements,
        /// members and base equipment, with no element listed twice; the chosen system is passed
        /// back through selectedSystem.
        /// </summary>
        public static List<Element> elementsBySystem(Element element, List<Domain> domains, ref Autodesk.Revit.DB.MEPSystem selectedSystem)
        {
            List<Element> result = null;
            Autodesk.Revit.DB.Plumbing.PipingSystem pipSys = null;
            Autodesk.Revit.DB.Mechanical.MechanicalSystem mechSys = null;
            HashSet<ElementId> insertedElemendIds = null;
            List<Autodesk.Revit.DB.MEPSystem> systems = null;
            result = new List<Element>();
            insertedElemendIds = new HashSet<ElementId>();
            checked
            {
                if (element == null)
                {
                    throw new ArgumentNullException("element");
                }
                if (domains == null)
                {
                    throw new ArgumentNullException("domains");
                }
                systems = null;
                mechSys = null;
                Element elem = null;
                IEnumerator enum2 = null;
                Element elem2 = null;
                IEnumerator enum3 = null;
                Element elem3 = null;
                pipSys = null;
                IEnumerator enum4 = null;
                Element elem4 = null;
                IEnumerator enum5 = null;
                // The wrapper around the start element is disposed when the block ends, after the
                // result list is complete.
                using (CRevElement masterElement = new CRevElement(element))
                {
                    selectedSystem = null;
                    List<Autodesk.Revit.DB.MEPSystem> initialSystems = new List<Autodesk.Revit.DB.MEPSystem>();
                    List<Autodesk.Revit.DB.MEPSystem> domainSystems = null;
                    systems = new List<Autodesk.Revit.DB.MEPSystem>();
                    // Systems from all requested domains are merged in domain order before a
                    // choice is made.
                    using (List<Domain>.Enumerator enumZ = domains.GetEnumerator())
                    {
                        while (enumZ.MoveNext())
                        {
                            Domain domain = enumZ.Current;
                            domainSystems = masterElement.endConnectors.get_domainSystems(domain);
                            if (domainSystems != null)
                            {
                                systems.AddRange(domainSystems);
                            }
                        }
                    }
                    // With no system found, selectedSystem stays null and an empty list is
                    // returned.
                    if (systems.Count == 1)
                    {
                        selectedSystem = systems[0];
                    }
                    else if (systems.Count > 1)
                    {
                        // With several candidates the user picks one through a dialog with a
                        // localized prompt; the first list passed is empty, and a null answer
                        // gives an empty result.
                        selectedSystem = CRevUtil.askElement(initialSystems, systems, CRevString.localStr(22618, "Ambiguous route, select system to proceed."));
                    }
                    if (selectedSystem != null)
                    {
                        // Only mechanical and piping systems are expanded; any other system kind
                        // is still returned in selectedSystem, but with an empty list.
                        if (selectedSystem is Autodesk.Revit.DB.Mechanical.MechanicalSystem)
                        {
                            mechSys = (selectedSystem as Autodesk.Revit.DB.Mechanical.MechanicalSystem);
                            if (mechSys != null)
                            {
                                // The duct network is added first; the HashSet of ids makes each
                                // Add return false for an element already listed, which keeps the
                                // list free of duplicates.
                                enum2 = mechSys.DuctNetwork.GetEnumerator();
                                try
                                {
                                    while (enum2.MoveNext())
                                    {
                                        elem2 = (Element)enum2.Current;
                                        if (insertedElemendIds.Add(elem2.Id))
                                        {
                                            result.Add(elem2);
                                        }
                                    }
                                }
                                finally
                                {
                                    IDisposable disposable = enum2 as IDisposable;
                                    if (disposable != null)
                                    {
                                        disposable.Dispose();
                                    }
                                }
                                // The system's members are then appended, again skipping ids
                                // already collected from the network.
                                enum4 = elements(mechSys).GetEnumerator();
                                try
                                {
                                    while (enum4.MoveNext())
                                    {
                                        elem4 = (Element)enum4.Current;
                                        if (insertedElemendIds.Add(elem4.Id))
                                        {
                                            result.Add(elem4);
                                        }
                                    }
                                }
                                finally
                                {
                                    IDisposable disposable = enum4 as IDisposable;
                                    if (disposable != null)
                                    {
                                        disposable.Dispose();
                                    }
                                }
                                // Base equipment is added last, and only when a base equipment
                                // connector is set and that element was not already collected.
                                if (mechSys.BaseEquipmentConnector != null && !insertedElemendIds.Contains(mechSys.BaseEquipment.Id))
                                {
                                    result.Add(mechSys.BaseEquipment);
                                }
                            }
                        }
                        else if (selectedSystem is Autodesk.Revit.DB.Plumbing.PipingSystem)
                        {
                            // Mirrors the mechanical branch with the piping network: network
                            // elements first, then members, then base equipment.
                            pipSys = (selectedSystem as Autodesk.Revit.DB.Plumbing.PipingSystem);
                            if (pipSys != null)
                            {
                                enum3 = pipSys.PipingNetwork.GetEnumerator();
                                try
                                {
                                    while (enum3.MoveNext())
                                    {
                                        elem3 = (Element)enum3.Current;
                                        if (insertedElemendIds.Add(elem3.Id))
                                        {
                                            result.Add(elem3);
                                        }
                                    }
                                }
                                finally
                                {
                                    IDisposable disposable = enum3 as IDisposable;
                                    if (disposable != null)
                                    {
                                        disposable.Dispose();
                                    }
                                }
                                enum5 = elements(pipSys).GetEnumerator();
                                try
                                {
                                    while (enum5.MoveNext())
                                    {
                                        elem = (Element)enum5.Current;
                                        if (insertedElemendIds.Add(elem.Id))
                                        {
                                            result.Add(elem);
                                        }
                                    }
                                }
                                finally
                                {
                                    IDisposable disposable = enum5 as IDisposable;
                                    if (disposable != null)
                                    {
                                        disposable.Dispose();
                                    }
                                }
                                if (pipSys.BaseEquipmentConnector != null && !insertedElemendIds.Contains(pipSys.BaseEquipment.Id))
                                {
                                    result.Add(pipSys.BaseEquipment);
                                }
                            }
                        }
                    }
                    // Returned from inside the using block, so the start element's wrapper is
                    // disposed after the result is produced.
                    return result;
                }
            }
        }
        /// <summary>
        /// Single-domain convenience overload that wraps the domain in a one-item list.
        /// </summary>
        public static List<Element> elementsBySystem(Element element, Domain domain, ref Autodesk.Revit.DB.MEPSystem selectedSystem)
        {
            List<Domain> domains = null;
            domains = new List<Domain>();
            domains.Add(domain);
            return elementsBySystem(element, domains, ref selectedSystem);
        }

        /// <summary>
        /// Compatibility of two system type codes is decided entirely by NativeUtils.
        /// </summary>
        public static bool isSystemTypeQpdCompatible(int type1, int type2)
        {
            return NativeUtils.systemTypesCompatible(type1, type2);
        }

        /// <summary>
        /// Codes 10 and 50 are compatible with any classification; any other code is mapped to its
        /// classification and must match exactly.
        /// </summary>
        public static bool isSystemClassificationCompatible(int type1, MEPSystemClassification classification)
        {
            bool result;
            // Example: type1 50 with any classification returns true without calling the mapping.
            if (type1 == 10 || type1 == 50)
            {
                result = true;
            }
            else
            {
                MEPSystemClassification supportedSyst = StaticUtils.systemClassificationForsystemTypeId(type1);
                if (supportedSyst == classification)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Wraps every mechanical system in the document, optionally drops temporary ones, and
        /// returns the list sorted by name.
        /// </summary>
        public static List<CRevSystem> mechanicalSystems(Document document)
        {
            List<CRevSystem> result = null;
            CRevSystem sys = null;
            sys = null;
            result = new List<CRevSystem>();
            List<MechanicalSystem> mepSysElems = ElementIter.MechanicalSystems(document);
            foreach (MechanicalSystem tmpSys in mepSysElems)
            {
                sys = create(tmpSys);
                // The option bit is tested first, so isTemporary, and with it the loading of
                // members, runs only when that option is set.
                if (NativeUtils.isOptionSet(NativeUtils.currentOptions(), 1) && sys.isTemporary()){
                    continue;
                }
                result.Add(sys);
            }
            // Sorting uses sortByName, which throws if any entry is null.
            result.Sort(sortByName);
            return result;
        }

        /// <summary>
        /// Same as mechanicalSystems but for piping systems.
        /// </summary>
        public static List<CRevSystem> pipingSystems(Document document)
        {
            List<CRevSystem> result = null;
            CRevSystem sys = null;
            sys = null;
            result = new List<CRevSystem>();
            List<PipingSystem> mepSysElems = ElementIter.PipingSystems(document);
            foreach (PipingSystem tmpSys in mepSysElems)
            {
                sys = create(tmpSys);
                if (NativeUtils.isOptionSet(NativeUtils.currentOptions(), 1) && sys.isTemporary()){
                    continue;
                }
                result.Add(sys);
            }
            result.Sort(sortByName);
            return result;
        }

        /// <summary>
        /// Compares the name values with NaturalStringOrderComparer; a null wrapper throws instead
        /// of sorting first or last.
        /// </summary>
        public static int sortByName(CRevSystem system1, CRevSystem system2)
        {
            int result;
            if (system1 == null || system2 == null)
            {
                throw new ArgumentNullException("system");
            }
            NaturalStringOrderComparer comopare = new NaturalStringOrderComparer();
            result = comopare.Compare(system1.name, system2.name);
            return result;
        }

        /// <summary>
        /// Maps ten classification values to a system type code, for example 7 to 11 and 22 to 45;
        /// every other value gives 0.
        /// </summary>
        public static int systemTypeQpdOfClassification(MEPSystemClassification classification)
        {
            int result;
            switch ((int)classification)
            {
                case 1:
                    result = 50;
                    break;
                case 2:
                    result = 52;
                    break;
                case 3:
                    result = 54;
                    break;
                case 7:
                    result = 11;
                    break;
                case 8:
                    result = 12;
                    break;
                case 16:
                    result = 40;
                    break;
                case 19:
                    result = 22;
                    break;
                case 20:
                    result = 21;
                    break;
                case 22:
                    result = 45;
                    break;
                case 23:
                    result = 31;
                    break;
                default:
                    result = 0;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Never returns null: a null or empty system, or one whose Elements cannot be read, gives
        /// a new empty ElementSet.
        /// </summary>
        public static ElementSet elements(MEPSystem system)
        {
            ElementSet result = null;
            checked
            {
                // IsEmpty is checked first, so Elements is read only for a system that reports
                // members.
                if (system != null && !system.IsEmpty)
                {
                    result = null;
                    // Revit can throw InvalidOperationException when reading Elements; that case
                    // falls through to the empty set.
                    try
                    {
                        result = system.Elements;
                    }
                    catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                    {
                    }
                    if (result != null)
                    {
                        return result;
                    }
                }
                return new ElementSet();
            }
        }

        /// <summary>
        /// Protected, so instances come from create or derived code; the zero type code and null
        /// element set mark both lazy caches as not yet loaded.
        /// </summary>
        protected CRevSystem()
	    {
		    m_systemTypeQpd = 0;
		    m_systemId = ElementId.InvalidElementId;
		    m_elements = null;
	    }

        /// <summary>
        /// Builds instance-parameter and type-parameter wrappers in the base class from the system
        /// element and its type element.
        /// </summary>
        protected void setSystems(Element systemElem, Element systemType)
	    {
		    base.Parameters = new CElementParameters(systemElem);
		    base.TypeParameters = new CElementParameters(systemType);
	    }

        /// <summary>
        /// Standard dispose pattern: resources are released only when called from Dispose, not from
        /// a finalizer path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseResources();
            }
        }

        /// <summary>
        /// Suppresses finalization after releasing, so the finalizer does not run again for this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
