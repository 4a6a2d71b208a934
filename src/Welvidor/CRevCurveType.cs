/*
 * Wraps a Revit MEPCurveType to report its sizes, junction preference and elbow segment lengths,
 * to choose its active fittings, and to measure how much curve length a fitting takes up. Pipe and
 * duct types keep fittings as ordered routing preference rules, index 0 first, while flex, cable
 * tray and conduit types use properties such as Elbow and Tee; isRoutingPreferenceManager picks
 * the path. Space methods draw temporary curves in a SubTransaction, join them with a fitting,
 * read how far each curve shrank and roll back. m_curveType must be set first; m_sizes is filled
 * lazily by the virtual readSizes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor
{
namespace BelviLix
{
    #region Class CRevCurveType

    /// <summary>
    /// Class for parts (Revit MEPCurveType).
    /// </summary>
    public partial class CRevCurveType : IDisposable
    {
        #region Constants

        /// <summary>
        /// Cast to BuiltInParameter and used as the parameter keys under which a cable tray type
        /// stores the element id of its vertical inside and vertical outside elbow fittings;
        /// setActiveFittingType writes them and activeFittingType reads them back.
        /// </summary>
        private const int VerticalElbowInsideParamId = -1114387;
        private const int VerticalElbowOutsideParamId = -1114388;

        /// <summary>
        /// Extra part type codes that the non-routing-preference branch of setActiveFittingType
        /// files under the same slot as the matching PartType member; PartTypeFlange is the code
        /// getReducerAndFlangeSpace requires before it measures a neighbouring fitting as a flange.
        /// </summary>
        private const int PartTypeTeeVariant1 = 30;
        private const int PartTypeCrossVariant1 = 31;
        private const int PartTypeFlange = 32;
        private const int PartTypeElbowVariant1 = 34;
        private const int PartTypeElbowVariant2 = 35;
        private const int PartTypeCrossVariant2 = 37;
        private const int PartTypeTeeVariant2 = 38;
        private const int PartTypeTransitionVariant1 = 39;
        private const int PartTypeUnionVariant1 = 40;
        private const int PartTypeElbowVariant3 = 43;
        private const int PartTypeCrossVariant3 = 45;
        private const int PartTypeTeeVariant3 = 46;
        private const int PartTypeTransitionVariant2 = 47;
        private const int PartTypeUnionVariant2 = 48;
        #endregion

        #region Members

        /// <summary>
        /// The wrapped Revit type, assigned through the curveType property; almost every member
        /// dereferences it, so it has to be set before anything else is used.
        /// </summary>
        private MEPCurveType m_curveType;
        #endregion

        #region Fields

        /// <summary>
        /// Dictionary of MEPCurveType sizes
        /// </summary>
        protected readonly Dictionary<DimensionData, MEPSize> m_sizes = new Dictionary<DimensionData, MEPSize>();

        /// <summary>
        /// List of sizes, which should be passed to BelviLix Calculation.
        /// </summary>
        protected List<DimensionData> m_internalSizes;
        #endregion

        #region Properties

        /// <summary>
        /// Available diameters/areas in &lt;mm&gt; or square &lt;mm&gt;
        /// </summary>
        public List<double> nominalSizes 
        { 
            // Fills m_sizes on first use, then builds a fresh list on every call, so callers may
            // change the returned list without affecting the cache. If readSizes adds nothing, the
            // result is an empty list.
            get 
            {
                List<double> sizeList = null;
                double nomSize;

                if (m_sizes.Count == 0)
                    readSizes();

                sizeList = new List<double>();

                foreach (KeyValuePair<DimensionData, MEPSize> value in m_sizes)
                {                  
                    // NominalDiameter is in Revit internal feet; multiplying by 304.8 gives
                    // millimetres, for example 0.5 ft becomes 152.4 mm.
                    nomSize = value.Value.NominalDiameter * 304.8;                    
                    sizeList.Add(nomSize);
                }
                // Sorted ascending by value, independent of the order in which readSizes inserted
                // the entries.
                sizeList.Sort();
                // GC.KeepAlive(this) keeps this wrapper reachable up to this point; it has no
                // effect on the value returned and recurs throughout the class.
                GC.KeepAlive(this);
                return sizeList; 
            } 
        }

        /// <summary>
        /// The category of the type: Duct, CableTray, Pipe or Conduit
        /// </summary>
        public virtual BuiltInCategory category
        {
            get
            {
                // Maps the type's category id to a BuiltInCategory through
                // ElemId.GetCategoryValue; isRoutingPreferenceManager and the cable tray branches
                // compare this value.
                BuiltInCategory category = ElemId.GetCategoryValue(m_curveType.Category.Id);
                GC.KeepAlive(this);
                return category;
            }
        }

        /// <summary>
        /// The name of the part type.
        /// </summary>
        public virtual String typeName 
        { 
            get 
            {
                string name = null;
                name = m_curveType.Name;
                GC.KeepAlive(this);
                return name;
            }
        }

        /// <summary>
        /// Preferred junction type: Tee or Tap.
        /// </summary>
        public Autodesk.Revit.DB.PreferredJunctionType junctionType
        {
            // For routing-preference types the manager's own PreferredJunctionType is returned
            // unchanged; otherwise the type's JunctionType is mapped, where Tee gives Tee and any
            // other value gives Tap.
            get
            {
                Autodesk.Revit.DB.PreferredJunctionType junctionType;
                if (isRoutingPreferenceManager())
                {
                    junctionType = m_curveType.RoutingPreferenceManager.PreferredJunctionType;
                    GC.KeepAlive(this);
                    return junctionType;
                }

                if (m_curveType.PreferredJunctionType == Autodesk.Revit.DB.JunctionType.Tee) // Junction type is Tee
                {
                    GC.KeepAlive(this);
                    return PreferredJunctionType.Tee;
                }
                else
                {
                    return PreferredJunctionType.Tap;
                }
            }

            // The getter is called first, so nothing is written when the requested value already
            // matches. Without a routing preference manager, Tee maps to JunctionType.Tee and
            // every other value maps to JunctionType.Tap.
            set
            {
                if (junctionType != value)
                {
                    if (isRoutingPreferenceManager())
                    {
                        m_curveType.RoutingPreferenceManager.PreferredJunctionType = value;
                    }
                    else if (value == PreferredJunctionType.Tee)
                    {
                        m_curveType.PreferredJunctionType = Autodesk.Revit.DB.JunctionType.Tee;
                    }
                    else
                    {
                        m_curveType.PreferredJunctionType = Autodesk.Revit.DB.JunctionType.Tap;
                    }
                }

                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// The available junction type: Tee, Tap or None.
        /// The current preferred type is returned, if there are both Tee and Tap available.
        /// </summary>
        public Enum availableJunctionType
        {
            // Scans every Junctions rule and classifies its fitting: the four tap and spud part
            // types count as a tap, any other part type counts as a tee. Returns the current
            // preference if a fitting of that kind exists, otherwise Tap if any tap was found,
            // otherwise Tee, or null when no rule resolves to an element. Example: preference Tee
            // with only a TapAdjustable rule returns Tap.
            get
            {
                CRevDetailedElement fittingElement = null;
                Boolean teeFound = false;
                Boolean tapFound;
                Autodesk.Revit.DB.PreferredJunctionType currentType;
                RoutingPreferenceRule rule = null;
                int i;
                Element element = null;


                element = null;
                fittingElement = null;


                tapFound = false;
                // Read once before the loop, so the later comparisons all use the same preference.
                currentType = junctionType;

                int routingRuleCount = m_curveType.RoutingPreferenceManager.GetNumberOfRules(RoutingPreferenceRuleGroupType.Junctions);
                for (i = 0; i < routingRuleCount; i++)
                {
                    // routingPreferenceRule returns null when the index is out of range or the
                    // discipline is disabled; such entries are skipped rather than ending the
                    // scan.
                    rule = routingPreferenceRule(RoutingPreferenceRuleGroupType.Junctions, i);
                    if (rule == null)
                    {
                        continue;
                    }

                    // Rules whose MEPPartId resolves to no element in the document are ignored and
                    // count as neither tap nor tee.
                    element = m_curveType.Document.GetElement(rule.MEPPartId);
                    if (element == null)
                    {
                        continue;
                    }

                    // Each fitting wrapper is disposed at the end of its iteration, so only its
                    // partType is used.
                    using (fittingElement = new CRevDetailedElement(element))
                    {
                        if ((fittingElement.partType == (int)PartType.TapAdjustable) || (fittingElement.partType == (int)PartType.TapPerpendicular)
                            || (fittingElement.partType == (int)PartType.SpudAdjustable) || (fittingElement.partType == (int)PartType.SpudPerpendicular))
                        {
                            tapFound = true;
                        }
                        else
                        {
                            teeFound = true;
                        }
                    }
                }

                GC.KeepAlive(this);

                // A preference is kept only if a fitting of that kind exists; when both kinds
                // exist the current preference wins, and when only the other kind exists that kind
                // is returned.
                if ((currentType == PreferredJunctionType.Tee) && teeFound)
                {
                    return currentType;
                }
                else if ((currentType == PreferredJunctionType.Tap) && tapFound)
                {
                    return currentType;
                }
                else if (tapFound || teeFound)
                {
                    if (tapFound)
                    {
                        return PreferredJunctionType.Tap;
                    }
                    else
                    {
                        return PreferredJunctionType.Tee;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Curve type
        /// </summary>
        public MEPCurveType curveType
        {
            // Returns the wrapped reference itself, so changes made through it act on the Revit
            // type directly.
            get
            {
                MEPCurveType curve_type = m_curveType;
                return curve_type;
            }

            // Replaces the wrapped type; m_sizes is not cleared here, so entries that readSizes
            // cached earlier stay in place.
            set
            {
                m_curveType = value;
            }
        }

        /// <summary>
        /// Elbow segment lengths
        /// </summary>
        public List<double> segmentLengths
        {
            // Reads the shared parameter SP_SegmentLength as a string of numbers separated by
            // semicolons and returns them sorted largest first. Example: "10;30;20" gives [30, 20,
            // 10]. A missing parameter or an empty value gives an empty list.
            get
            {
                List<double> segmentLengths = null;
                int i;
                string[] valueArray = null;
                string segments = "";
                bool parameterFound = false;
                string token;
                valueArray = null;

                segmentLengths = new List<double>();

                using (CElementParameters parameters = new CElementParameters(curveType))
                {
                    // The parameter wrapper is disposed right after the read; parameterFound
                    // reports whether the value could be read.
                    parameterFound = parameters.tryGetValue<string>(CSharedParamId.SP_SegmentLength, ref segments);
                }
                if (parameterFound)
                {
                    if (String.IsNullOrEmpty(segments))
                    {
                        GC.KeepAlive(this);
                        return segmentLengths;
                    }
                   
                    valueArray = segments.Split(';');

                    for (i = 0; i < valueArray.Length; i++)
                    {
                        token = valueArray[i];
                        segmentLengths.Add(Convert.ToDouble(token));
                    }
                }

                // Sort followed by Reverse yields descending order, whatever order the values were
                // stored in.
                segmentLengths.Sort();
                segmentLengths.Reverse();
                GC.KeepAlive(this);
                return segmentLengths;
            }

            // Writes the values joined by semicolons in the order given, for example [30, 20]
            // becomes "30;20"; the getter sorts on reading, so storage order does not matter to
            // it. Doubles are formatted with the current culture, the same culture the getter
            // parses with.
            set
            {
                String values = null;

                values = String.Join(";", value);

                using (CElementParameters parameters = new CElementParameters(curveType))
                {
                    parameters.setValue<string>(CSharedParamId.SP_SegmentLength, values);
                }

                GC.KeepAlive(this);
            }

        }
        #endregion

        #region Methods

        /// <summary>
        /// Resets the fittings after element creation
        /// </summary>
        public virtual void resetFittings()
        {
        }

        /// <summary>
        /// Reads the available sizes. <para></para>
        /// When there are different shapes and size units in the NetworkType,<para></para>
        /// then the current shape and size are kept and a new list of sizes is populated.
        /// </summary>
        public virtual void readSizes()
        {

        }

        /// <summary>
        /// Reads the available BelviLix sizes.
        /// </summary>
        public virtual void readBelviLixSizes()
        {

        }

        /// <summary>
        /// Set active fittingType for Element (for CableTrays only because of the handling of VerticalElbows which are defined via 
        /// shared parameters in a CableTrayType)
        /// </summary>
        public void setActiveFittingType(CRevDetailedElement fitting, CableTrayElbowType elbowType)
        {
            // Runs the general overload with an Undefined group and PrimarySizeCriterion.None().
            // For cable trays isRoutingPreferenceManager is false, so this assigns the matching
            // Elbow, Tee or similar property; for routing-preference types
            // addRoutingPreferenceRule returns at once for an Undefined group.
            setActiveFittingType(fitting, RoutingPreferenceRuleGroupType.Undefined, PrimarySizeCriterion.None());
            // A vertical elbow additionally has its element id stored in its own parameter on the
            // type; a horizontal elbow is recorded only by the call above.
            if (elbowType == CableTrayElbowType.VerticalInside)
            {
                using (CElementParameters parameters = new CElementParameters(curveType))
                {
                    parameters.setValue<ElementId>((BuiltInParameter)VerticalElbowInsideParamId, fitting.ElemID);
                }
            }
            else if (elbowType == CableTrayElbowType.VerticalOutside)
            {
                using (CElementParameters parameters = new CElementParameters(curveType))
                {
                    parameters.setValue<ElementId>((BuiltInParameter)VerticalElbowOutsideParamId, fitting.ElemID);
                }
            }
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Sets or adds the given fitting as active fitting type.
        /// </summary>
        /// <param name="fitting">The Fitting to become active.</param>
        /// <param name="groupType">RoutingPreferenceGroup. Only Revit 2017 has multiple rules for one group. Only Elbow, TransitionReducer and MultiShapeTransition are allowed for Revit 2017.</param>
        /// <param name="sizeCriterion">Criterion to be used. Only Revit 2017 has multiple criteria.</param>
        public void setActiveFittingType(CRevDetailedElement fitting, RoutingPreferenceRuleGroupType groupType, PrimarySizeCriterion sizeCriterion)
        {
            // Routing-preference types add the fitting's rule or move its existing rule to index
            // 0. The other types store the fitting's FamilySymbol in the property chosen by its
            // part type; a part type that no case lists, such as a cap, changes nothing.
            FamilySymbol fittingType = null;
            if (isRoutingPreferenceManager())
            {
                addRoutingPreferenceRule(fitting, groupType, sizeCriterion, true);
            }
            else
            {
                // The cast throws InvalidCastException if the fitting's element is not a
                // FamilySymbol, so only fitting types, not placed instances, may be passed on this
                // path.
                fittingType = (FamilySymbol)fitting.element;
                switch (fitting.partType)
                {
                    case (int)PartType.Elbow:
                    case PartTypeElbowVariant1:
                    case PartTypeElbowVariant2:
                    case PartTypeElbowVariant3:
                        m_curveType.Elbow = fittingType;
                        break;

                    case (int)PartType.Tee:
                    case PartTypeTeeVariant1:
                    case PartTypeTeeVariant2:
                    case PartTypeTeeVariant3:
                        m_curveType.Tee = fittingType;
                        break;

                    case (int)PartType.Transition:
                    case PartTypeTransitionVariant1:
                    case PartTypeTransitionVariant2:
                        // The same transition family fills MultiShapeTransition when the caller
                        // names the rectangular-to-round group and Transition for any other group.
                        if (groupType == RoutingPreferenceRuleGroupType.TransitionsRectangularToRound)
                        {
                            m_curveType.MultiShapeTransition = fittingType;
                        }
                        else
                        {
                            m_curveType.Transition = fittingType;
                        }
                        break;

                    case (int)PartType.Cross:
                    case PartTypeCrossVariant1:
                    case PartTypeCrossVariant2:
                    case PartTypeCrossVariant3:
                        m_curveType.Cross = fittingType;
                        break;

                    case (int)PartType.TapPerpendicular:
                    case (int)PartType.TapAdjustable:
                    case (int)PartType.SpudPerpendicular:
                    case (int)PartType.SpudAdjustable:
                        m_curveType.Tap = fittingType;
                        break;

                    case (int)PartType.Union:
                    case PartTypeUnionVariant1:
                    case PartTypeUnionVariant2:
                        m_curveType.Union = fittingType;
                        break;
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Get active Fitting type element (for cable trays only, because of the handling of VerticalElbows which are being set via Shared Parameters) .
        /// </summary>
        /// <param name="groupType">RoutingPreferenceGroup. Only Revit 2017 has multiple rules for one group. Only Elbow, TransitionReducer and MultiShapeTransition are allowed for Revit 2017.</param>
        /// <param name="size">Optional size of inspected fitting.</param>
        /// <returns></returns>
        public Element activeFittingType(RoutingPreferenceRuleGroupType groupType, DimensionData size, CableTrayElbowType cabletrayElbowType)
        {
            // For a cable tray with a vertical elbow type, the fitting id is read from the
            // matching parameter on the type and resolved in the document; null is returned when
            // no id is read or the id resolves to no element. Every other case delegates to the
            // single-argument activeFittingType for the Elbows group, whatever groupType was
            // passed, and size is not used.
            Autodesk.Revit.DB.ElementId elementId = null;
            Element vElbow = null;
            if (category == BuiltInCategory.OST_CableTray && cabletrayElbowType != CableTrayElbowType.Horizontal)
            {
                BuiltInParameter parameter = 0;
                if (cabletrayElbowType == CableTrayElbowType.VerticalInside)
                {
                    parameter = (BuiltInParameter)VerticalElbowInsideParamId;
                }
                else
                {
                    parameter = (BuiltInParameter)VerticalElbowOutsideParamId;
                }

                elementId = null;
                // If elementId is still null after this read, the method falls through to return
                // null.
                CElementParameters.tryGetValue<ElementId>(this.curveType, parameter, ref elementId);

                if (elementId != null)
                {
                    vElbow = this.curveType.Document.GetElement(elementId);
                    if (vElbow != null)
                    {
                        GC.KeepAlive(this);
                        return vElbow;
                    }
                }
                return null;
            }
            else
            {
                return activeFittingType(RoutingPreferenceRuleGroupType.Elbows);
            }
        }

        /// <summary>
        /// Get active Fitting type element
        /// </summary>
        /// <param name="groupType">RoutingPreferenceGroup. Only Revit 2017 has multiple rules for one group. Only Elbow, TransitionReducer and MultiShapeTransition are allowed for Revit 2017.</param>
        /// <param name="size">Optional size of inspected fitting.</param>
        /// <returns></returns>
        public Element activeFittingType(RoutingPreferenceRuleGroupType groupType, DimensionData size)
        {
            // Only pipe types filter by size: for Junctions, the first rule in index order whose
            // size range holds size and whose part fits the preferred junction type is chosen; for
            // other groups, the first rule whose size range holds size. Other categories delegate
            // to the single-argument overload. Null is returned when no rule qualifies.
            CRevDetailedElement fittingElement = null;
            RoutingPreferenceRule rule = null;
            RoutingPreferenceRule lastRule = null;
            int i, j;
            RoutingPreferenceRule rule2;
            Element element;
            Element fittingType = null;
            fittingElement = null;
            rule2 = null;
            if (category == BuiltInCategory.OST_PipeCurves)
            {
                rule = null;
                if (groupType == RoutingPreferenceRuleGroupType.Junctions)
                {
                    int junctionRuleCount = m_curveType.RoutingPreferenceManager.GetNumberOfRules(RoutingPreferenceRuleGroupType.Junctions);
                    for (j = 0; j < junctionRuleCount; j++)
                    {
                        rule2 = routingPreferenceRule(RoutingPreferenceRuleGroupType.Junctions, j);
                        if (rule2 == null)
                        {
                            continue;
                        }

                        // isRoutingPreferenceRuleSizeValid compares size.Diameter in millimetres
                        // with each size criterion of the rule, so a rule with no size criterion
                        // is always skipped here.
                        if (!isRoutingPreferenceRuleSizeValid(rule2, size))
                        {
                            continue;
                        }

                        fittingType = m_curveType.Document.GetElement(rule2.MEPPartId);
                        if (fittingType == null)
                        {
                            continue;
                        }

                        using (fittingElement = new CRevDetailedElement(fittingType))
                        {
                            // With a Tap preference any of the four tap or spud part types
                            // matches; with a Tee preference only PartType.Tee itself matches, not
                            // the extra tee codes among the constants.
                            if ((junctionType == PreferredJunctionType.Tap) && ((fittingElement.partType == (int)PartType.TapAdjustable) || (fittingElement.partType == (int)PartType.TapPerpendicular)
                            || (fittingElement.partType == (int)PartType.SpudAdjustable) || (fittingElement.partType == (int)PartType.SpudPerpendicular)))
                            {
                                rule = rule2;
                                break;
                            }
                            else if ((junctionType == PreferredJunctionType.Tee) && (fittingElement.partType == (int)PartType.Tee))
                            {
                                rule = rule2;
                                break;
                            }
                            else
                            {
                                rule = null;
                                continue;
                            }
                        }
                    }
                }
                else
                {
                    int ruleCount = m_curveType.RoutingPreferenceManager.GetNumberOfRules(groupType);
                    for (i = 0; i < ruleCount; i++)
                    {
                        // Rules are checked in index order, so the lowest index that fits the size
                        // wins, matching the priority order that addRoutingPreferenceRule sets.
                        lastRule = routingPreferenceRule(groupType, i);
                        if (lastRule == null)
                        {
                            continue;
                        }

                        if (isRoutingPreferenceRuleSizeValid(lastRule, size))
                        {
                            rule = lastRule;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }

                if (rule != null)
                {
                    element = m_curveType.Document.GetElement(rule.MEPPartId);
                    GC.KeepAlive(this);
                    return element;
                }
            }
            else
            {
                return activeFittingType(groupType);
            }
            return null;
        }

        /// <summary>
        /// Gets the active junction type element
        /// </summary>
        /// <param name="junctionType">The already known junction type.</param>
        /// <param name="size">Optional size of inspected fitting.</param>
        /// <returns>Appropriate junction element, Tap, Tee or null.</returns>
        public Element activeJunctionType(Autodesk.Revit.DB.PreferredJunctionType junctionType, DimensionData size)
        {
            // Without a routing preference manager the type's Tee or Tap property is returned
            // directly and size is ignored. Otherwise the Junctions rules are scanned in order and
            // the first whose fitting has one of the wanted part types is returned; only pipe
            // types also demand that the rule's size range holds size. Null when nothing matches.
            List<int> wantedPartTypes = null;
            CRevDetailedElement fittingElement;
            Element fittingSymbol;
            RoutingPreferenceRule rule;
            Element retSymbol = null;
            List<RoutingPreferenceRule> junctionRules = null;
            rule = null;
            fittingSymbol = null;

            fittingElement = null;

            wantedPartTypes = new List<int>();

            // Any value other than Tee is handled as Tap; the parameter hides the junctionType
            // property inside this method.
            if (junctionType == PreferredJunctionType.Tee)
            {
                if (!isRoutingPreferenceManager())
                {
                    fittingSymbol = m_curveType.Tee;
                    GC.KeepAlive(this);
                    return fittingSymbol;
                }

                wantedPartTypes.Add((int)PartType.Tee);
            }
            else // PreferredJunctionType.Tap
            {
                if (!isRoutingPreferenceManager())
                {
                    fittingSymbol = m_curveType.Tap;
                    GC.KeepAlive(this);
                    return fittingSymbol;
                }

                // A Tap request accepts either spud or tap, adjustable or perpendicular.
                wantedPartTypes.Add((int)PartType.SpudAdjustable);
                wantedPartTypes.Add((int)PartType.SpudPerpendicular);
                wantedPartTypes.Add((int)PartType.TapAdjustable);
                wantedPartTypes.Add((int)PartType.TapPerpendicular);
            }

            retSymbol = null;
            // Returns the rules with nulls already removed, so aRule is never null in this loop.
            junctionRules = routingPreferenceRules(RoutingPreferenceRuleGroupType.Junctions);
            foreach (RoutingPreferenceRule aRule in junctionRules)
            {
                rule = aRule;
                if (category == BuiltInCategory.OST_PipeCurves)
                {
                    if (!isRoutingPreferenceRuleSizeValid(rule, size))
                    {
                        continue;
                    }
                }

                fittingSymbol = m_curveType.Document.GetElement(rule.MEPPartId);
                if (fittingSymbol == null)
                {
                    continue;
                }

                using (fittingElement = new CRevDetailedElement(fittingSymbol))
                {
                    if (!wantedPartTypes.Contains(fittingElement.partType))
                    {
                        continue;
                    }
                    retSymbol = fittingSymbol;
                    break;
                }
            }

            GC.KeepAlive(this);
            return retSymbol;
        }

        /// <summary>
        /// Gets the active junction type element
        /// </summary>
        /// <param name="fittingType">The already known fitting type. One of Tap, Tee or undefined.</param>
        /// <returns>Appropriate junction element or null.</returns>
        public Element activeJunctionType(PartType fittingType)
        {
            // Accepts only Undefined, Tee or one of the four tap and spud part types and throws
            // InvalidOperationException for anything else. The junction kind is taken from the
            // current junctionType property, not from fittingType; fittingType then narrows the
            // match to that exact part type unless it is Undefined. Example: preference Tap,
            // fittingType TapPerpendicular, rules [TapAdjustable, TapPerpendicular] returns the
            // second rule's element.
            CRevDetailedElement fittingElement = null;
            RoutingPreferenceRule rule = null;
            int i;
            Element element = null;
            fittingElement = null;

            if ((fittingType != PartType.Undefined) && (fittingType != PartType.Tee) && (fittingType != PartType.TapAdjustable)
            && (fittingType != PartType.TapPerpendicular) && (fittingType != PartType.SpudAdjustable) && (fittingType != PartType.SpudPerpendicular))
            {
                throw new InvalidOperationException("Only tap/tee/undefined allowed.");
            }

            rule = null;
            int ruleCount = m_curveType.RoutingPreferenceManager.GetNumberOfRules(RoutingPreferenceRuleGroupType.Junctions);
            for (i = 0; i < ruleCount; i++)
            {
                rule = routingPreferenceRule(RoutingPreferenceRuleGroupType.Junctions, i);
                if (rule == null)
                {
                    continue;
                }

                element = m_curveType.Document.GetElement(rule.MEPPartId);
                if (element == null)
                {
                    continue;
                }

                using (fittingElement = new CRevDetailedElement(element))
                {
                    // A fittingType of one kind never matches while the preference is the other
                    // kind; for example a Tee request under a Tap preference rejects every rule
                    // and yields null.
                    if ((junctionType == PreferredJunctionType.Tap) && ((fittingElement.partType == (int)PartType.TapAdjustable) || (fittingElement.partType == (int)PartType.TapPerpendicular)
                        || (fittingElement.partType == (int)PartType.SpudAdjustable) || (fittingElement.partType == (int)PartType.SpudPerpendicular)))
                    {
                        if ((fittingType == PartType.Undefined) || (fittingElement.partType == (int)fittingType))
                        {
                            break;
                        }
                        else
                        {
                            // Each rejected rule resets rule to null, so after the loop a matched
                            // rule normally remains only after a break; a rule left behind by an
                            // unresolvable part id resolves to null again below.
                            rule = null;
                            continue;
                        }
                    }
                    else if ((junctionType == PreferredJunctionType.Tee) && (fittingElement.partType == (int)PartType.Tee))
                    {
                        if ((fittingType == PartType.Undefined) || (fittingElement.partType == (int)fittingType))
                        {
                            break;
                        }
                        else
                        {
                            rule = null;
                            continue;
                        }
                    }
                    else
                    {
                        rule = null;
                        continue;
                    }
                }
            }

            if (rule != null)
            {
                element = m_curveType.Document.GetElement(rule.MEPPartId);
                GC.KeepAlive(this);
                return element;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Clears the active types
        /// </summary>
        public void clearActiveTypes()
        {
            // Routing-preference types lose the rules of every group that
            // removeAllRoutingPreferenceRules lists; the other types have their seven fitting
            // properties set to null.
            if (isRoutingPreferenceManager())
            {
                removeAllRoutingPreferenceRules();
            }
            else
            {
                m_curveType.Elbow = null;
                m_curveType.Union = null;
                m_curveType.Cross = null;
                m_curveType.Transition = null;
                m_curveType.Tee = null;
                m_curveType.Tap = null;
                m_curveType.MultiShapeTransition = null;
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Gets the rules by group.
        /// </summary>
        /// <param name="groupType">RoutingPreferenceGroup. Only Revit 2017 has multiple rules for one group. Only Elbow, TransitionReducer and MultiShapeTransition are allowed for Revit 2017.</param>
        /// <returns>The list of rules.</returns>
        public List<RoutingPreferenceRule> routingPreferenceRules(RoutingPreferenceRuleGroupType groupType)
        {
            // Returns a new list of the group's rules in manager order with null entries left out;
            // types without a routing preference manager get an empty list.
            int i;
            List<RoutingPreferenceRule> rules = null;
            RoutingPreferenceRule rule = null;
            rules = new List<RoutingPreferenceRule>();

            if (!isRoutingPreferenceManager())
            {
                return rules;
            }

            int ruleCount = m_curveType.RoutingPreferenceManager.GetNumberOfRules(groupType);
            for (i = 0; i < ruleCount; i++)
            {
                rule = m_curveType.RoutingPreferenceManager.GetRule(groupType, i);
                if (rule != null)
                {
                    rules.Add(rule);
                }
            }
            GC.KeepAlive(this);
            return rules;
        }

        /// <summary>
        /// Calculates the space needed for the elbow with regards to the reference point and reference angle.
        /// </summary>		
        /// <param name="referenceConn">The reference point.</param>
        /// <param name="angle">The angle with respect to reference point.</param>
        /// <returns>The calculated space in meters. </returns>
        public double elbowSpace(CRevConnector referenceConn, double angle)
        {
            // Measures the elbow allowance for an elbow of angle degrees sized from referenceConn.
            // Two temporary curves of this type are drawn, the first from the origin to (50, 0, 0)
            // in internal feet (15240 mm) and the second 10 ft long from its end, tilted upward by
            // angle; after connectWithElbow the larger shortening of the two curves is returned in
            // metres. A SubTransaction needs an open Transaction on the document, and everything
            // drawn here is rolled back.
            CRevCurveElement curve1 = null;
            CRevCurveElement curve2 = null;
            XYZ svec = null;
            XYZ endPoint1 = null;
            XYZ endPoint2 = null;
            XYZ dirVector = null;
            double sinAngle;
            double space;
            double space2;
            double space3;
            double length1;
            double length2;
            double lengthAfter1;
            double lengthAfter2;
            CRevProductElement part = null;
            curve1 = null;
            SubTransaction myTransaction = null;
            String msg = null;


            // Any angle greater than 0 and up to 90 degrees passes; 0, negatives and values above
            // 90 throw ArgumentException.
            if (angle <= 0 || angle > 90)
            {
                throw new ArgumentException("Acceptable values are 1 - 90.");
            }

            using (myTransaction = new SubTransaction(m_curveType.Document))
            {
                myTransaction.Start();

                endPoint1 = new XYZ(50, 0, 0);
                svec = new XYZ(0, 0, 0);

                curve2 = CRevCurveElement.createNewCurve(m_curveType, svec, endPoint1);
                // The direction from start to end point normalised, which here is always (1, 0,
                // 0).
                dirVector = new XYZ(endPoint1.Subtract(svec).X, endPoint1.Subtract(svec).Y,
                endPoint1.Subtract(svec).Z);
                dirVector = dirVector.Divide(dirVector.GetLength());

                // The angle converted to radians; tan of it is the rise per unit of run. Example:
                // 45 degrees gives tan 1, so vector becomes (1, 0, 1) normalised and endPoint2 is
                // about (57.07, 0, 7.07).
                sinAngle = Math.PI / 180 * angle;
                XYZ vector = new XYZ(dirVector.X, dirVector.Y, dirVector.Z + Math.Tan(sinAngle));
                vector = vector.Normalize();

                endPoint2 = new XYZ(endPoint1.X + vector.X * 10, endPoint1.Y + vector.Y * 10, endPoint1.Z + vector.Z * 10);

                curve1 = CRevCurveElement.createNewCurve(m_curveType, endPoint1, endPoint2);
                // At exactly 90 degrees the tangent is huge and the second curve is only nearly
                // vertical, so rotateVertical turns it about the shared end point.
                if (angle == 90)
                {
                    curve1.rotateVertical(curve2.endConnectors.nearestConnector(endPoint1), curve1.endConnectors.nearestConnector(endPoint1));
                }

                // Lengths are taken before resizing and connecting, so the differences below
                // include only what the elbow consumed.
                length1 = curve2.length_mm;
                length2 = curve1.length_mm;

                if (referenceConn.shape == ConnectorProfileType.Round)
                {
                    // Connector radius is in feet; doubling and multiplying by 304.8 gives the
                    // diameter in millimetres, for example a 0.1 ft radius gives 60.96 mm.
                    curve2.diameter_mm = referenceConn.connector.Radius * 2 * 304.8;
                    curve1.diameter_mm = referenceConn.connector.Radius * 2 * 304.8;
                }
                else
                {
                    curve2.width_mm = referenceConn.connector.Width * 304.8;
                    curve2.height_mm = referenceConn.connector.Height * 304.8;
                    curve1.width_mm = referenceConn.connector.Width * 304.8;
                    curve1.height_mm = referenceConn.connector.Height * 304.8;
                }

                // No elbow found for this type, size and angle raises
                // ERevFittingNotAvailableException, whose localized message ends with the type
                // name in parentheses.
                part = curve2.connectWithElbow(curve1);
                if (part == null)
                {
                    msg = CRevString.localStr(878, "Could not find a matching Elbow. Please check the routing preferences of the used type.");
                    msg = msg + " (" + (m_curveType as Element).Name + ")";
                    throw new ERevFittingNotAvailableException(msg);
                }

                // Refreshing re-reads the curves after the elbow trimmed them; without it the
                // length reads below would not reflect the connection.
                curve2.refresh();
                curve1.refresh();

                lengthAfter1 = curve2.length_mm;
                lengthAfter2 = curve1.length_mm;

                // The lengths are already held in local doubles, so rolling back the temporary
                // elements does not affect the arithmetic that follows.
                myTransaction.RollBack();

                space3 = length1 - lengthAfter1;
                space2 = length2 - lengthAfter2;

                // The larger shortening of the two legs counts, converted from millimetres to
                // metres. Example: the first curve shrinks 150 mm and the second 120 mm, giving
                // 0.15.
                if (space3 > space2)
                {
                    GC.KeepAlive(this);
                    space = space3 / 1000;
                }
                else
                {
                    space = space2 / 1000;
                }
            }

            return space;
        }

        /// <summary>
        /// Calculates the space needed for the elbow with respect to the given size and angle
        /// </summary>
        /// <param name="angle">The angle with respect to reference point.</param>
        /// <param name="size">The size.</param>
        /// <returns>The space in meters. </returns>
        public double elbowSpace(double angle, DimensionData size)
        {
            // Same measurement as the connector overload, but the curves take their dimensions
            // from size, which is already in millimetres and needs no conversion.
            CRevCurveElement curve1 = null;
            CRevCurveElement curve2 = null;
            XYZ svec = null;
            XYZ endPoint1 = null;
            XYZ endPoint2 = null;
            XYZ dirVector = null;
            double sinAngle;
            double space;
            double space2;
            double space3;
            double length1;
            double length2;
            double lengthAfter1;
            double lengthAfter2;
            CRevProductElement part = null;
            curve1 = null;
            SubTransaction myTransaction = null;
            String msg = null;

            if (angle <= 0 || angle > 90)
            {
                throw new ArgumentException("Acceptable values are 1 - 90.");
            }



            using (myTransaction = new SubTransaction(m_curveType.Document))
            {
                myTransaction.Start();

                endPoint1 = new XYZ(50, 0, 0);
                svec = new XYZ(0, 0, 0);

                curve2 = CRevCurveElement.createNewCurve(m_curveType, svec, endPoint1);
                dirVector = new XYZ(endPoint1.Subtract(svec).X, endPoint1.Subtract(svec).Y,
                endPoint1.Subtract(svec).Z);
                dirVector = dirVector.Divide(dirVector.GetLength());

                sinAngle = Math.PI / 180 * angle;
                XYZ vector = new XYZ(dirVector.X, dirVector.Y, dirVector.Z + Math.Tan(sinAngle));
                vector = vector.Normalize();

                endPoint2 = new XYZ(endPoint1.X + vector.X * 10, endPoint1.Y + vector.Y * 10, endPoint1.Z + vector.Z * 10);

                curve1 = CRevCurveElement.createNewCurve(m_curveType, endPoint1, endPoint2);
                if (angle == 90)
                {
                    curve1.rotateVertical(curve2.endConnectors.nearestConnector(endPoint1), curve1.endConnectors.nearestConnector(endPoint1));
                }

                length1 = curve2.length_mm;
                length2 = curve1.length_mm;

                // Round sizes set the diameter on both curves; every other shape sets width and
                // height.
                if (size.Shape == ConnectorProfileType.Round)
                {
                    curve2.diameter_mm = size.Diameter;
                    curve1.diameter_mm = size.Diameter;
                }
                else
                {
                    curve2.width_mm = size.Width;
                    curve2.height_mm = size.Height;
                    curve1.width_mm = size.Width;
                    curve1.height_mm = size.Height;
                }

                part = curve2.connectWithElbow(curve1);
                if (part == null)
                {
                    msg = CRevString.localStr(878, "Could not find a matching Elbow. Please check the routing preferences of the used type.");
                    msg = msg + " (" + (m_curveType as Element).Name + ")";
                    throw new ERevFittingNotAvailableException(msg);
                }

                curve2.refresh();
                curve1.refresh();

                lengthAfter1 = curve2.length_mm;
                lengthAfter2 = curve1.length_mm;

                myTransaction.RollBack();

                space3 = length1 - lengthAfter1;
                space2 = length2 - lengthAfter2;

                if (space3 > space2)
                {
                    GC.KeepAlive(this);
                    space = space3 / 1000;
                }
                else
                {
                    space = space2 / 1000;
                }
            }

            return space;
        }

        /// <summary>
        /// Calculates the space needed for 90 degree elbow (max elbow space) with respect to the given size
        /// </summary>
        /// <param name="size">The size.</param>
        /// <returns>The max elbow space in meters. </returns>
        public double maxElbowSpace(DimensionData size)
        {
            // Measures at 90 degrees, the largest angle the elbow methods accept.
            double space = elbowSpace(90, size);

            return space;
        }

        /// <summary>
        /// Calculates the space needed for the elbow with regards to the 15, 30, 45, 60 and 90 degrees angles.
        /// </summary>		
        /// <param name="size">The size.</param>
        /// <returns>The List of spaces in meters tupeled by their angles. </returns>
        public List<Tuple<double, double>> elbowSpaces(DimensionData size)
        {
            // Fixed angles 15, 30, 45, 60 and 90 degrees; each runs its own rolled-back
            // sub-transaction in elbowSpace.
            var angles = new List<double>();
            angles.Add(15);
            angles.Add(30);
            angles.Add(45);
            angles.Add(60);
            angles.Add(90);
            GC.KeepAlive(this);

            return elbowSpaces(size, angles);
        }

        /// <summary>
        /// The elbow space for each of the given angles (degrees), as (angle, space in meters).
        /// </summary>
        public List<Tuple<double, double>> elbowSpaces(DimensionData size, List<double> angles)
        {
            // Results keep the order of angles, as (angle, space in metres) pairs; if any angle
            // has no matching elbow, its exception propagates and no list is returned.
            var spaces = new List<Tuple<double, double>>();
            foreach (double angle in angles)
                spaces.Add(Tuple.Create(angle, elbowSpace(angle, size)));
            return spaces;
        }

        /// <summary>
        /// The profile shape the Revit curve type declares.
        /// </summary>
        protected static ConnectorProfileType shape(MEPCurveType curveType)
        {
            // Reads Shape from the given type itself, unlike the instance shape() method, which
            // decides by category alone.
            return curveType.Shape;
        }

        /// <summary>
        /// The sizes Revit predefines for the curve type's kind (cable trays: the document's cable
        /// tray sizes used in size lists, in mm); null when the document holds none for it.
        /// </summary>
        protected static List<DimensionData> seriesInternalSizes(MEPCurveType curveType)
        {
            // Types of any other category, or with no category, give null.
            if (curveType.Category == null || ElemId.GetCategoryValue(curveType.Category.Id) != BuiltInCategory.OST_CableTray)
                return null;
            var sizes = new List<DimensionData>();
            foreach (MEPSize size in Autodesk.Revit.DB.Electrical.CableTraySizes.GetCableTraySizes(curveType.Document))
            {
                // Only sizes flagged for size lists are kept, each converted from internal feet to
                // millimetres before it becomes a DimensionData.
                if (size.UsedInSizeLists)
                    sizes.Add(new DimensionData(UnitUtils.ConvertFromInternalUnits(size.NominalDiameter, UnitTypeId.Millimeters)));
            }
            // An empty result becomes null, so callers handle "no sizes" with a single null check.
            return sizes.Count == 0 ? null : sizes;
        }

        /// <summary>
        /// Calculates the space needed for the union with respect to the given size
        /// </summary>
        /// <param name="size">The size.</param>
        /// <returns>The union space in meters, or -1 if no union is available. </returns>
        public double unionSpace(DimensionData size)
        {
            // Returns -1 straight away when neither the Unions nor the MechanicalJoints group
            // yields an active fitting type.
            if ((activeFittingType(RoutingPreferenceRuleGroupType.Unions) == null) &&
            (activeFittingType(RoutingPreferenceRuleGroupType.MechanicalJoints) == null))
            {
                return -1;
            }
            double space;
            CRevCurveElement curve1 = null;
            CRevCurveElement curve2 = null;
            XYZ point1 = null;
            XYZ point2 = null;
            XYZ point3 = null;
            SubTransaction myTransaction = null;
            using (myTransaction = new SubTransaction(m_curveType.Document))
            {
                myTransaction.Start();

                // Two collinear 10 ft curves along X that meet at (10, 0, 0), where the union will
                // sit.
                point1 = new XYZ(0, 0, 0);
                point2 = new XYZ(10, 0, 0);
                point3 = new XYZ(20, 0, 0);

                curve1 = CRevCurveElement.createNewCurve(m_curveType, point1, point2);
                curve2 = CRevCurveElement.createNewCurve(m_curveType, point2, point3);

                double totalLengthBeforeConnection = curve1.length_mm;
                double length2 = curve2.length_mm;

                if (size.Shape == ConnectorProfileType.Round)
                {
                    curve1.diameter_mm = size.Diameter;
                    curve2.diameter_mm = size.Diameter;
                }
                else
                {
                    curve1.width_mm = size.Width;
                    curve1.height_mm = size.Height;
                    curve2.width_mm = size.Width;
                    curve2.height_mm = size.Height;
                }

                // When no union can be placed, -1 is returned from inside the using block without
                // the explicit rollback of the other branch.
                if (curve1.connectWithUnion(curve2) == null)
                {
                    GC.KeepAlive(this);
                    return -1;
                }
                else
                {
                    curve1.refresh();
                    curve2.refresh();

                    double totalLengthAfterConnection = curve1.length_mm;
                    double length1 = curve2.length_mm;
                    myTransaction.RollBack();

                    // The shortenings of both curves are added, because a union takes length from
                    // each side. Example: 3048 mm shrinking to 3000 mm and 3048 mm shrinking to
                    // 3010 mm gives 48 + 38 = 86 mm, returned as 0.086.
                    double spaceDouble = (totalLengthBeforeConnection - totalLengthAfterConnection) + (length2 - length1);
                    GC.KeepAlive(this);
                    space = spaceDouble / 1000;
                }
            }
            return space;
        }

        /// <summary>
        /// Calculates the reducer- and flange space.
        /// </summary>
        /// <param name="tempRedu">The reducer.</param>
        /// <param name="reducerSpace">The reducer space. (XYZ.DistanceTo() of thin lines)</param>
        /// <param name="flangeSpace1">The flange space 1. (XYZ.DistanceTo() of thin lines)</param>
        /// <param name="flangeSpace2">The flange space 2. (XYZ.DistanceTo() of thin lines)</param>
        /// <returns>
        /// Success
        /// </returns>
        public unsafe bool getReducerAndFlangeSpace(CRevDetailedElement tempRedu, double* reducerSpace, double* flangeSpace1, double* flangeSpace2)
        {
            // All three outputs are zeroed first, so every early return leaves zeros in the
            // measurements it did not reach. The reducer space is the distance from the second
            // connector's origin to where the line through the first connector, along its
            // direction, meets the second connector's direction line, in metres. The flange spaces
            // are measured the same way on neighbouring flanges.
            CRevDetailedElement innerFlange1 = null;
            CRevDetailedElement innerFlange2 = null;
            CRevConnector connector1, connector2, connector3, connector4;
            CRevConnector directionConnector1 = null, directionConnector2 = null;
            CRevConnector directionReducerConnector1 = null;
            XYZ intersectionPointReducer;
            XYZ intersectionPointFlange1;
            XYZ intersectionPointFlange2;
            connector3 = null;
            connector1 = null;
            innerFlange1 = null;
            innerFlange2 = null;
            connector2 = null;
            connector1 = null;
            connector2 = null;
            connector3 = null;
            connector4 = null;
            intersectionPointFlange2 = null;
            *reducerSpace = 0;
            *flangeSpace1 = 0;
            *flangeSpace2 = 0;

            // A null or invalid reducer, or one that does not have exactly two end connectors,
            // returns false with every output still 0.
            if (tempRedu == null || tempRedu.isValid == false)
            {
                GC.KeepAlive(this);
                return false;
            }

            if (tempRedu.endConnectors.size != 2)
            {
                GC.KeepAlive(this);
                return false;
            }
            // Connector 0 supplies the point and direction of the measured line and connector 1
            // the line it is intersected with; swapping them would measure from the other end.
            directionConnector1 = tempRedu.endConnectors.connectorAt(0);
            connector1 = tempRedu.endConnectors.connectorAt(1);
            intersectionPointReducer = CRevGeomUtils.getIntersection(directionConnector1.connector.Origin, directionConnector1.direction, connector1.directionLine);

            // When getIntersection finds no intersection, reducerSpace stays 0 while the method
            // still goes on.
            if (intersectionPointReducer != null)
            {
                *reducerSpace = UnitUtils.ConvertFromInternalUnits(intersectionPointReducer.DistanceTo(connector1.connector.Origin), UnitTypeId.Meters);
            }

            // Anything other than a pipe fitting, or one whose connectors fail their bool
            // conversion, returns true with only the reducer space filled.
            if (tempRedu.Category64 != (long)BuiltInCategory.OST_PipeFitting || !(bool)directionConnector1 || !(bool)connector1)
            {
                GC.KeepAlive(this);
                return true;
            }
            connector2 = directionConnector1.neighbour();
            connector4 = connector1.neighbour();
            // Both neighbours must exist, but only the first neighbour's owner is checked for the
            // pipe fitting category.
            if ((bool)connector2 && (bool)connector4 && connector2.ownerCategory64 == (long)BuiltInCategory.OST_PipeFitting)
            {
                innerFlange1 = null;
                innerFlange2 = null;
                // The owner of the neighbour with the smaller size becomes innerFlange1; when the
                // two sizes are equal, or the first is smaller, the first neighbour's owner comes
                // first. flangeSpace1 therefore belongs to the smaller side.
                if (connector2.size.IsBiggerThan(connector4.size))
                {
                    innerFlange1 = new CRevDetailedElement(connector4.owner);
                    innerFlange2 = new CRevDetailedElement(connector2.owner);
                }
                else
                {
                    innerFlange1 = new CRevDetailedElement(connector2.owner);
                    innerFlange2 = new CRevDetailedElement(connector4.owner);
                }

                // A neighbour is measured only if its part type equals PartTypeFlange and it has
                // exactly two end connectors; otherwise its output stays 0.
                if ((bool)innerFlange1 && innerFlange1.partType == PartTypeFlange && innerFlange1.endConnectors.size == 2)
                {
                    directionReducerConnector1 = innerFlange1.endConnectors.connectorAt(0);
                    connector3 = innerFlange1.endConnectors.connectorAt(1);
                    intersectionPointFlange1 = CRevGeomUtils.getIntersection(directionReducerConnector1.connector.Origin, directionReducerConnector1.direction, connector3.directionLine);

                    if (intersectionPointFlange1 != null)
                    {
                        *flangeSpace1 = UnitUtils.ConvertFromInternalUnits(intersectionPointFlange1.DistanceTo(connector3.connector.Origin), UnitTypeId.Meters);
                    }
                }

                if ((bool)innerFlange2 && innerFlange2.partType == PartTypeFlange && innerFlange2.endConnectors.size == 2)
                {
                    directionConnector2 = innerFlange2.endConnectors.connectorAt(0);
                    connector3 = innerFlange2.endConnectors.connectorAt(1);
                    intersectionPointFlange2 = CRevGeomUtils.getIntersection(directionConnector2.connector.Origin, directionConnector2.direction, connector3.directionLine);

                    if (intersectionPointFlange2 != null)
                    {
                        *flangeSpace2 = UnitUtils.ConvertFromInternalUnits(intersectionPointFlange2.DistanceTo(connector3.connector.Origin), UnitTypeId.Meters);
                    }
                }
            }

            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Calculates the max tee space
        /// </summary>
        /// <param name="mainCurveType">The main curve type.</param>
        /// <param name="mainSize">The main size.</param>
        /// <param name="branchSize">The branch size.</param>
        /// <param name="angle">The angle.</param>
        /// <param name="maxMainCurveAcuteAngleSpace">The main curve acute angle space.</param>
        /// <param name="maxMainCurveObtuseAngleSpace">The main curve obtuse angle space.</param>
        /// <param name="maxBranchCurveSpace">The branch curve space.</param>
        /// <returns>
        /// Returns True or False : Is valid fitting or not valid fitting
        /// </returns>
        public bool maxTeeSpace(MEPCurveType mainCurveType, DimensionData mainSize, DimensionData branchSize, double angle, ref double maxMainCurveAcuteAngleSpace, ref double maxMainCurveObtuseAngleSpace, ref double maxBranchCurveSpace)
        {
            // Draws a 100 ft main curve of mainCurveType from the origin along X and a branch of
            // this type starting at its midpoint (50, 0, 0) at angle degrees; calculateTeeSpace
            // sizes and connects them and fills the ref outputs. Its result is returned after the
            // rollback. Angles outside above 0 to 90 throw ArgumentException.
            SubTransaction myTransaction = null;
            XYZ vecOrigin;
            XYZ vechAdjustment;
            XYZ vecDir1;
            CRevCurveElement branchCurveObj;
            XYZ vecEndPoint1;
            XYZ vecEndPoint2;
            CRevCurveElement mainCurveBeforeConnect;
            vechAdjustment = null;
            vecEndPoint2 = null;
            branchCurveObj = null;
            vecOrigin = null;
            vecEndPoint1 = null;

            if (angle <= 0 || angle > 90)
            {
                throw new ArgumentException("Acceptable values are 1 - 90.");
            }

            using (myTransaction = new SubTransaction(m_curveType.Document))
            {
                myTransaction.Start();

                vecEndPoint1 = new XYZ(100.0, 0.0, 0.0);
                vecOrigin = new XYZ(50.0, 0.0, 0.0);
                vecEndPoint2 = new XYZ(0.0, 0.0, 0.0);
                mainCurveBeforeConnect = CRevCurveElement.createNewCurve(mainCurveType, vecEndPoint2, vecEndPoint1);

                vecDir1 = null;
                // A rectangular or oval main that is taller than wide gets its branch in the XZ
                // plane, any other size in the XY plane. Example: main 200 wide by 400 high tilts
                // the branch upward; a round main keeps it horizontal. At 30 degrees the XY
                // direction is (0.866, 0.5, 0).
                if ((!mainSize.IsRound()) && (mainSize.Height > mainSize.Width))
                {
                    vecDir1 = new XYZ(Math.Cos(angle.toRadians()), 0.0, Math.Sin(angle.toRadians()));
                }
                else
                {
                    vecDir1 = new XYZ(Math.Cos(angle.toRadians()), Math.Sin(angle.toRadians()), 0.0);
                }
                vechAdjustment = CRevGeomUtils.move(vecOrigin, vecDir1, 100);
                branchCurveObj = CRevCurveElement.createNewCurve(m_curveType, vecOrigin, vechAdjustment);

                // calculateTeeSpace also reports a right-angle branch space, which is only held in
                // this local and not passed back.
                double maxBranchCurveRightAngleSpace = 0;
                bool sectionResult = calculateTeeSpace(mainCurveBeforeConnect, branchCurveObj, mainSize, branchSize,
                ref maxMainCurveAcuteAngleSpace, ref maxMainCurveObtuseAngleSpace, ref maxBranchCurveRightAngleSpace, ref maxBranchCurveSpace);

                myTransaction.RollBack();
                GC.KeepAlive(this);

                return sectionResult;
            }
        }

        /// <summary>
        /// Calculates the X-Branch space
        /// </summary>
        /// <param name="mainSize1">The first main size.</param>
        /// <param name="mainSize2">The second main size.</param>
        /// <param name="branchSize1">The first branch size.</param>
        /// <param name="branchSize2">The second branch size.</param>
        /// <param name="maxMainCurveSpace">The maximum main curve space.</param>
        /// <param name="maxBranchCurveSpace1">The first maximum branch curve space.</param>
        /// <param name="maxBranchCurveSpace2">The second maximum branch curve space.</param>
        /// <returns>
        /// Returns True or False : Is valid fitting or not valid fitting
        /// </returns>
        public unsafe bool maxXBranchSpace(DimensionData mainSize1, DimensionData mainSize2, DimensionData branchSize1, DimensionData branchSize2, double* maxMainCurveSpace, double* maxBranchCurveSpace1, double* maxBranchCurveSpace2)
        {
            CRevCurveElement mainCurveTemp1 = null; // Main curve temporary, before the calculation operation
            CRevCurveElement mainCurveTemp2 = null; // Main curve temporary, before the calculation operation
            CRevCurveElement branchCurveTemp1 = null; // Branch curve temporary, before the calculation operation
            CRevCurveElement branchCurveTemp2 = null; // Branch curve temporary, before the calculation operation			
            SubTransaction myTransaction = null;
            mainCurveTemp1 = null;
            mainCurveTemp2 = null;
            branchCurveTemp1 = null;
            branchCurveTemp2 = null;
            String msg = null;

            // All four sizes must share one shape, otherwise false is returned before anything is
            // drawn.
            if (mainSize1.Shape != mainSize2.Shape || mainSize1.Shape != branchSize1.Shape || mainSize1.Shape != branchSize2.Shape)
            {
                GC.KeepAlive(this);
                return false;
            }

            using (myTransaction = new SubTransaction(m_curveType.Document))
            {
                myTransaction.Start();

                // Four 50 ft curves, 15240 mm each, meet at (50, 0, 0): two mains along X and two
                // branches along +Y and -Y.
                mainCurveTemp1 = CRevCurveElement.createNewCurve(m_curveType, new XYZ(0, 0, 0), new XYZ(50, 0, 0));
                mainCurveTemp2 = CRevCurveElement.createNewCurve(m_curveType, new XYZ(50, 0, 0), new XYZ(100, 0, 0));
                branchCurveTemp1 = CRevCurveElement.createNewCurve(m_curveType, new XYZ(50, 0, 0), new XYZ(50, 50, 0));
                branchCurveTemp2 = CRevCurveElement.createNewCurve(m_curveType, new XYZ(50, 0, 0), new XYZ(50, -50, 0));

                // Initial length
                double originalMainLength1 = mainCurveTemp1.length_mm;
                double originalMainLength2 = mainCurveTemp2.length_mm;
                double originalBranchLength1 = branchCurveTemp1.length_mm;
                double originalBranchLength2 = branchCurveTemp2.length_mm;

                // Each curve is sized through its first end connector rather than through the
                // curve's own size properties.
                mainCurveTemp1.endConnectors.connectorAt(0).size = mainSize1;
                mainCurveTemp2.endConnectors.connectorAt(0).size = mainSize2;
                branchCurveTemp1.endConnectors.connectorAt(0).size = branchSize1;
                branchCurveTemp2.endConnectors.connectorAt(0).size = branchSize2;

                // createXBranch takes the second main, then the -Y branch, then the +Y branch; no
                // cross for these sizes raises ERevFittingNotAvailableException naming the type.
                CRevProductElement part = mainCurveTemp1.createXBranch(mainCurveTemp2, branchCurveTemp2, branchCurveTemp1);
                if (part == null)
                {
                    msg = CRevString.localStr(884, "Could not find a matching Cross. Please check the routing preferences of the used type.");
                    msg = msg + " (" + (m_curveType as Element).Name + ")";
                    throw new ERevFittingNotAvailableException(msg);
                }

                // The document is regenerated before refreshing so the trimmed lengths are current
                // when read.
                m_curveType.Document.Regenerate();
                mainCurveTemp1.refresh();
                mainCurveTemp2.refresh();
                branchCurveTemp1.refresh();
                branchCurveTemp2.refresh();

                // Length after first connect
                double mainLength1 = mainCurveTemp1.length_mm;
                double mainLength2 = mainCurveTemp2.length_mm;
                double branchLength1 = branchCurveTemp1.length_mm;
                double branchLength2 = branchCurveTemp2.length_mm;

                myTransaction.RollBack();

                // Calculate max space
                *maxMainCurveSpace = (originalMainLength1 + originalMainLength2) - (mainLength1 + mainLength2);
                *maxMainCurveSpace = *maxMainCurveSpace / 1000; // Convert to meters
                *maxBranchCurveSpace1 = originalBranchLength1 - branchLength1;
                *maxBranchCurveSpace2 = originalBranchLength2 - branchLength2;
                *maxBranchCurveSpace1 = *maxBranchCurveSpace1 / 1000; // Convert to meters
                *maxBranchCurveSpace2 = *maxBranchCurveSpace2 / 1000; // Convert to meters
                GC.KeepAlive(this);
                return true;
            }
        }

        /// <summary>
        /// Checks if RoutingPreferenceManager should be used to handle element types, or if they should be handled via Elbow/Tee/...-properties
        /// </summary>
        /// <returns>
        /// (bool) False, if element is a flex duct, flex pipe, CableTray or Conduit. True otherwise.
        /// </returns>
        public bool isRoutingPreferenceManager()
        {
            // Flex duct, flex pipe, cable tray and conduit types return false and use the direct
            // fitting properties; every other category returns true.
            if ((category == BuiltInCategory.OST_FlexDuctCurves) || (category == BuiltInCategory.OST_FlexPipeCurves)
                || (category == BuiltInCategory.OST_CableTray) || (category == BuiltInCategory.OST_Conduit))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the rule for fitting and returns the index of it.
        /// </summary>
        /// <param name="groupType">Identifier for the role the routing preference rule will play within the group.</param>
        /// <param name="fittingId">The fitting identifier.</param>
        /// <param name="index">The index of the rule that was found.</param>
        /// <returns>The rule.</returns>
        public RoutingPreferenceRule routingPreferenceRule(RoutingPreferenceRuleGroupType groupType, ElementId fittingId, ref int index)
        {
            // Returns the first rule in the group whose MEPPartId equals fittingId, with index set
            // to its position. index is set to 0 before the scan and stays 0 when nothing matches,
            // so callers must check for a null rule before using it. Types without a routing
            // preference manager give null and leave index unchanged.
            RoutingPreferenceRule rule = null;
            int i;

            if (!isRoutingPreferenceManager())
            {
                return null;
            }

            rule = null;
            index = 0;

            int ruleCount = m_curveType.RoutingPreferenceManager.GetNumberOfRules(groupType);
            for (i = 0; i < ruleCount; i++)
            {
                rule = m_curveType.RoutingPreferenceManager.GetRule(groupType, i);
                if (rule.MEPPartId == fittingId)
                {
                    index = i;
                    GC.KeepAlive(this);
                    return rule;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the rule by the index.
        /// </summary>
        /// <param name="groupType">Identifier for the role the routing preference rule will play within the group.</param>
        /// <param name="index">The index of the rule that was found.</param>
        /// <returns>The rule.</returns>
        public RoutingPreferenceRule routingPreferenceRule(RoutingPreferenceRuleGroupType groupType, int index)
        {
            // Only the upper bound of index is checked against the rule count; an index at or
            // beyond the count gives null. A DisabledDisciplineException from the manager also
            // gives null instead of propagating.
            RoutingPreferenceRule rule = null;
            rule = null;
            try
            {
                int count = m_curveType.RoutingPreferenceManager.GetNumberOfRules(groupType);
                if (count > index)
                {
                    rule = m_curveType.RoutingPreferenceManager.GetRule(groupType, index);
                }
            }
            catch (Autodesk.Revit.Exceptions.DisabledDisciplineException)
            {
                return null;
            }

            GC.KeepAlive(this);
            return rule;
        }

        /// <summary>
        /// Forces the routing preference rule adding.
        /// </summary>
        /// <param name="fitting">The fitting to be added.</param>
        /// <param name="groupType">RoutingPreferenceGroup. Only Revit 2017 has multiple rules for one group. Only Elbow, TransitionReducer and MultiShapeTransition are allowed for Revit 2017.</param>
        /// <param name="sizeCriterion">Criterion to be used. Only Revit 2017 has multiple criteria.</param>
        /// <param name="isSetActive">Should the fitting be set as active?</param>
        public void addRoutingPreferenceRule(CRevDetailedElement fitting, RoutingPreferenceRuleGroupType groupType, PrimarySizeCriterion sizeCriterion, bool isSetActive)
        {
            // A new rule is described by routingPreferenceRuleDescription(groupType), receives
            // sizeCriterion if one is given, and goes to index 0 when isSetActive is true or to
            // the end otherwise. An existing rule for the same fitting is moved to index 0 only
            // when isSetActive is true, keeping its criteria; sizeCriterion is then not applied.
            // Example: [A, B, C] with C set active becomes [C, A, B].
            int i = 0;
            RoutingPreferenceRule rule = null;
            rule = null;

            if (!isRoutingPreferenceManager())
            {
                return;
            }

            // The Undefined group has no rules to add to, so the call returns without changing
            // anything.
            if (groupType == RoutingPreferenceRuleGroupType.Undefined)
            {
                return;
            }

            rule = routingPreferenceRule(groupType, fitting.ElemID, ref i);

            if (rule == null)
            {
                rule = new RoutingPreferenceRule(fitting.ElemID, routingPreferenceRuleDescription(groupType));
                if (sizeCriterion != null)
                {
                    rule.AddCriterion(sizeCriterion);
                }

                if (isSetActive == true)
                {
                    m_curveType.RoutingPreferenceManager.AddRule(groupType, rule, 0);
                }
                else
                {
                    m_curveType.RoutingPreferenceManager.AddRule(groupType, rule);
                }
            }
            else
            {
                if (isSetActive)
                {
                    m_curveType.RoutingPreferenceManager.RemoveRule(groupType, i);
                    m_curveType.RoutingPreferenceManager.AddRule(groupType, rule, 0);
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>
        /// Removes the routing preference rules by group
        /// </summary>
        /// <param name="groupType">RoutingPreferenceGroup. Only Revit 2017 has multiple rules for one group. Only Elbow, TransitionReducer and MultiShapeTransition are allowed for Revit 2017.</param>
        public void removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType groupType)
        {
            // The count is read once and index 0 is removed that many times, because the remaining
            // rules shift down after each removal. Example: three rules means three removals at
            // index 0.
            int i;
            if (!isRoutingPreferenceManager())
            {
                return;
            }

            int ruleCount = m_curveType.RoutingPreferenceManager.GetNumberOfRules(groupType);
            for (i = 0; i < ruleCount; i++)
            {
                m_curveType.RoutingPreferenceManager.RemoveRule(groupType, 0);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Removes all routing preference rules.
        /// </summary>
        public void removeAllRoutingPreferenceRules()
        {
            // Empties eleven groups in turn; each call returns at once for types without a routing
            // preference manager.
            removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType.Segments);
            removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType.Elbows);
            removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType.Caps);
            removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType.Crosses);
            removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType.Junctions);
            removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType.MechanicalJoints);
            removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType.Unions);
            removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType.Transitions);
            removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType.TransitionsRectangularToRound);
            removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType.TransitionsRectangularToOval);
            removeRoutingPreferenceRules(RoutingPreferenceRuleGroupType.TransitionsOvalToRound);
        }

        /// <summary>
        /// Seeks the MEP size with the specified nominal size.
        /// </summary>
        /// <param name="nomSize">The nominal size.</param>
        /// <param name="allowOneSizeSmaller">if set to <c>true</c> and no size exactly matches the nominal size, then the next smaller size is returned, null otherwise.</param>
        /// <returns>
        /// The MEP size object.
        /// </returns>
        public MEPSize seekMepSizeByNominalSize(double nomSize, bool allowOneSizeSmaller)
        {
            // Looks up an exact DimensionData key for nomSize first. Otherwise m_sizes is walked
            // in its enumeration order and the first entry whose diameter exceeds nomSize by more
            // than 0.1 is returned, so "next" and "previous" mean larger and smaller only if
            // readSizes inserted the sizes in ascending order. When no entry is larger, the last
            // entry visited is returned if allowOneSizeSmaller is true, otherwise null.
            MEPSize size = null;
            MEPSize prevSize = null;
            if (m_sizes.Count == 0)
                readSizes();

            DimensionData key = new DimensionData(nomSize);
            size = (null);
            prevSize = (null);

            if (!m_sizes.ContainsKey(key))
            {
                foreach (KeyValuePair<DimensionData, MEPSize> tempPair in m_sizes)
                {
                    // Example with sizes 50, 65 and 80: nomSize 70 returns 80; nomSize 100 finds
                    // nothing larger and returns 80 only when allowOneSizeSmaller is true. An
                    // entry at most 0.1 above nomSize, such as 70.05, is not counted as larger.
                    if (tempPair.Key.Diameter - nomSize > 0.1)
                    {
                        size = tempPair.Value;
                        break;
                    }
                    prevSize = tempPair.Value;
                }
            }
            else
            {
                size = m_sizes[key];
            }

            if (allowOneSizeSmaller && size == null)
            {
                GC.KeepAlive(this);
                return prevSize;
            }

            return size;
        }

        /// <summary>
        /// Seeks the MEP size with the specified nominal size.
        /// </summary>
        /// <param name="nomSize">The nominal size.</param>
        /// <returns>The MEP size object.</returns>
        public MEPSize seekMepSizeByNominalSize(double nomSize)
        {
            // Without the smaller-size fallback, a nominal size larger than every entry gives
            // null.
            MEPSize mEPSize = seekMepSizeByNominalSize(nomSize, false);
            return mEPSize;
        }

        /// <summary>
        /// Clears existing rules and sets the specified routing preference rules.
        /// </summary>
        /// <param name="groupType">RoutingPreferenceGroup. Only Revit 2017 has multiple rules for one group. Only Elbow, TransitionReducer and MultiShapeTransition are allowed for Revit 2017.</param>
        /// <param name="rules">The rules to be set.</param>
        public void setRoutingPreferenceRules(RoutingPreferenceRuleGroupType groupType, List<RoutingPreferenceRule> rules)
        {
            // Existing rules of the group are removed first, then the given rules are appended in
            // list order, so the first rule in the list ends up at index 0. Types without a
            // routing preference manager are left unchanged.
            RoutingPreferenceRule rule = null;

            if (!isRoutingPreferenceManager())
            {
                return;
            }
            removeRoutingPreferenceRules(groupType);
            int ruleCount = m_curveType.RoutingPreferenceManager.GetNumberOfRules(groupType);
            foreach (RoutingPreferenceRule tempRule in rules)
            {
                rule = tempRule;
                m_curveType.RoutingPreferenceManager.AddRule(groupType, rule);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Gets the shape.
        /// </summary>
        /// <returns>Round or rectangular shape type</returns>
        public virtual Autodesk.Revit.DB.ConnectorProfileType shape()
        {
            // Decides by category alone: cable trays give Rectangular and every other category
            // gives Round, whatever Shape the wrapped type declares.
            if (category == BuiltInCategory.OST_CableTray)
            {
                return Autodesk.Revit.DB.ConnectorProfileType.Rectangular;
            }
            else
            {
                return Autodesk.Revit.DB.ConnectorProfileType.Round;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Checks if size is valid for the routing rule
        /// </summary>
        /// <param name="rule">Rule.</param>
        /// <param name="size">Size.</param>
        /// <returns>
        ///   Returns true if valid false otherwise.
        /// </returns>
        public static bool isRoutingPreferenceRuleSizeValid(RoutingPreferenceRule rule, DimensionData size)
        {
            // Returns true as soon as one PrimarySizeCriterion of the rule holds size.Diameter,
            // with both bounds converted from feet to millimetres and counted as inside within
            // 0.00001. Non-size criteria are skipped, and a rule without any size criterion gives
            // false. Example: a 15 to 50 mm criterion accepts 50 and 30 but rejects 60. Only
            // Diameter is compared, even for rectangular sizes.
            int i;
            RoutingCriterionBase criterion = null;
            double diameter;
            PrimarySizeCriterion sizeCriterion = null;
            sizeCriterion = null;
            for (i = 0; i < rule.NumberOfCriteria; i++)
            {
                criterion = rule.GetCriterion(i);
                if (criterion == null)
                {
                    continue;
                }

                sizeCriterion = criterion as PrimarySizeCriterion;
                if (sizeCriterion == null)
                {
                    continue;
                }

                double maxSize = UnitUtils.ConvertFromInternalUnits(sizeCriterion.MaximumSize, UnitTypeId.Millimeters);
                double minSize = UnitUtils.ConvertFromInternalUnits(sizeCriterion.MinimumSize, UnitTypeId.Millimeters);
                diameter = size.Diameter;
                if ((Math.Abs(diameter - minSize) < 0.00001) || (Math.Abs(diameter - maxSize) < 0.00001))
                {
                    return true;
                }

                if (diameter > minSize && diameter < maxSize)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the fitting (routing rule) information.
        /// </summary>
        /// <param name="pipeSeries">The pipe series data structure.</param>
        /// <param name="dataArray">The data array.</param>
        /// <returns>Success or failure.</returns>
        public unsafe bool collectFittingInfo(CQpdPipeSeries* pipeSeries, CQpdFittingDataArray* dataArray)
        {
            // Fills dataArray group by group in a fixed order of seven groups: elbows, crosses,
            // junctions, mechanical joints, caps, transitions and unions. The method returns true
            // whatever these calls do.
            createFittingDataFromRoutingPreferences(RoutingPreferenceRuleGroupType.Elbows, dataArray, pipeSeries);
            createFittingDataFromRoutingPreferences(RoutingPreferenceRuleGroupType.Crosses, dataArray, pipeSeries);
            createFittingDataFromRoutingPreferences(RoutingPreferenceRuleGroupType.Junctions, dataArray, pipeSeries);
            createFittingDataFromRoutingPreferences(RoutingPreferenceRuleGroupType.MechanicalJoints, dataArray, pipeSeries);
            createFittingDataFromRoutingPreferences(RoutingPreferenceRuleGroupType.Caps, dataArray, pipeSeries);
            createFittingDataFromRoutingPreferences(RoutingPreferenceRuleGroupType.Transitions, dataArray, pipeSeries);
            createFittingDataFromRoutingPreferences(RoutingPreferenceRuleGroupType.Unions, dataArray, pipeSeries);
            return true;
        }

        /// <summary>
        /// Gets the diameters from the sizes.
        /// </summary>
        /// <param name="sizes">The sizes.</param>
        /// <param name="round">Not used.</param>
        /// <returns>The list of diameters in whole millimeters.</returns>
        protected static List<double> diametersFromSizes(IEnumerable<MEPSize> sizes, bool round)
        {
            IEnumerator<MEPSize> sizeEnumerator = null;
            List<double> diameters = null;
            MEPSize size = null;
            diameters = new List<double>();

            // A null sequence gives an empty list rather than an exception.
            if (sizes == null)
            {
                return diameters;
            }

            // Go through all sizes
            using (sizeEnumerator = sizes.GetEnumerator())
            {
                while (sizeEnumerator.MoveNext())
                {
                    size = sizeEnumerator.Current;
                    // Sizes not flagged for size lists are left out.
                    if (size.UsedInSizeLists)
                    {
                        // Feet are converted to millimetres and truncated toward zero, not
                        // rounded, before being stored as a double. Example: 0.0656 ft is 19.99
                        // mm, which becomes 19.
                        Int16 diam = (Int16)(int)(size.NominalDiameter * 304.8);
                        diameters.Add(diam);
                    }
                }
            }
            return diameters;
        }

        #endregion

        #region IDisposable pattern

        /// <summary>
        /// Resources are released only on an explicit Dispose call, which passes true.
        /// </summary>
        protected virtual void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                releaseResources();
            }
        }

        private void releaseResources()
        {
           
        }

        /// <summary>
        /// Calls Dispose(true) and suppresses finalization; the wrapped MEPCurveType is not
        /// disposed here and remains usable through curveType.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        #endregion
    }
    #endregion
}
}
