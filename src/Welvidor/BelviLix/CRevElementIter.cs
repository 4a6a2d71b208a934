/*
 * Static query helpers that pull elements, family symbols and family instances out of a Revit
 * Document and narrow them by level name, discipline, part type, product identifiers, parameter
 * range or geometric intersection. Most methods start from a FilteredElementCollector or an
 * ElementIter/ElementIterGeneric call. They then walk the results, wrapping each item in a
 * CRevElement, CRevDetailedElement or CElementParameters to read its level or parameters before
 * deciding whether to keep it. Convenience overloads wrap a single category or level name into a
 * list, or fix allowDirectShapes or includeElectricalCircuits to false, and forward to the fuller
 * overload. The shared value these methods touch is Module1.avnv, which
 * elementInstancesIntersecting may raise before using it as a match tolerance. Each call queries
 * the document again, so results reflect the model at call time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Line = Autodesk.Revit.DB.Line;
using Point = Autodesk.Revit.DB.Point;
using View = Autodesk.Revit.DB.View;
using PartType = Autodesk.Revit.DB.PartType;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Geometry;
using CQpd;
using Autodesk.Revit.UI;

namespace Welvidor.BelviLix
{
    public partial class CRevElementIter
    {

        #region Static iterators

        /// <summary>
        /// Returns only electrical-discipline elements by forwarding mrvDiscEle to
        /// elementsByDiscipline; includeElectricalCircuits decides there whether
        /// OST_ElectricalCircuit is added to the category list.
        /// </summary>
        public static List<Element> electricalElements(Document document, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool includeElectricalCircuits)
        {
            List<Element> elements = null;
            elements = null;
            elements = elementsByDiscipline(document, mrvDiscipline.disciplineId.mrvDiscEle, includeElectricalCircuits);
            return elements;
        }

        /// <summary>
        /// Keeps electrical-equipment instances that CRevDetailedElement reports as panels and
        /// whose partType is in partTypes. Both tests must pass, so equipment with a listed part
        /// type that is not a panel is dropped. An empty partTypes list yields an empty result, and
        /// partTypes must not be null because Contains is called on it for every panel found.
        /// </summary>
        public static List<Element> electricalPanels(Document document, List<int> partTypes)
        {

            CRevDetailedElement detElem = null;

            Element elem = null;

            List<Element> electricalPanels = null;

            electricalPanels = null;
            elem = null;
            detElem = null;
            List<Element> eList = ElementIter.ElementInstances(document,
                Autodesk.Revit.DB.BuiltInCategory.OST_ElectricalEquipment);

            electricalPanels = new List<Element>();
            foreach (Element e in eList)
            {
                elem = e;
                detElem = new CRevDetailedElement(elem);

                if (detElem.isElectricalPanel())
                {

                    // The part type is read only after the panel test succeeds, so non-panel
                    // equipment never reaches the list lookup.
                    int partType = detElem.partType;
                    if (partTypes.Contains(partType))
                    {
                        electricalPanels.Add(elem);
                    }
                }
            }
            return electricalPanels;
        }

        /// <summary>
        /// Single-category form: wraps category in a one-item list and forwards to the list
        /// overload, which does the level filtering.
        /// </summary>
        public static List<Element> elementInstances(Document document, BuiltInCategory category, List<string> levelNames, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool allowDirectShapes)
        {
            List<BuiltInCategory> categories = null;
            categories = new List<BuiltInCategory>(); categories.Add(category);
            List<Element> elements = CRevElementIter.elementInstances(document, categories, levelNames, allowDirectShapes);
            return elements;
        }

        /// <summary>
        /// Same single-category search with allowDirectShapes fixed to false.
        /// </summary>
        public static List<Element> elementInstances(Document document, BuiltInCategory category, List<string> levelNames)
        {
            List<Element> elements = CRevElementIter.elementInstances(document, category, levelNames, false);
            return elements;
        }

        /// <summary>
        /// Collects instances of all listed categories, then keeps an element only if it has a
        /// level whose Name equals one of levelNames exactly, using ordinal, case-sensitive ==.
        /// Elements without a level are never returned, and an empty levelNames list gives an empty
        /// result. For example, with levelNames {"L1","L2"} an element on "L2" is kept and one on
        /// "l2" is not.
        /// </summary>
        public static List<Element> elementInstances(Document document, List<BuiltInCategory> categories, List<string> levelNames, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool allowDirectShapes)
        {
            CRevElement revElem = null;
            Autodesk.Revit.DB.Level level = null;

            Element elem = null;
            List<Element> elements = null;

            string levelName = null;

            List<Element> instances = null;
            
            elements = null;
            elem = null;
            revElem = null;
            level = null;
            levelName = null;

            // allowDirectShapes is passed through to ElementIter, which decides whether
            // direct-shape elements join the candidate set.
            instances = ElementIter.ElementInstances(document, categories, allowDirectShapes);

            elements = new List<Element>();

            foreach (Element e in instances)
            {
                elem = e;
                revElem = new CRevElement(elem);

                // The CRevElement wrapper is disposed after each element; the level it exposes is
                // only read inside this block.
                using (revElem)
                {
                    level = revElem.level;

                    if (level != null)
                    {
                        foreach (string name in levelNames)
                        {
                            levelName = name;

                            if (level.Name == levelName)
                            {
                                elements.Add(elem);
                                // Stopping at the first matching name adds an element once, even
                                // if levelNames repeats a name.
                                break;
                            }
                        }
                    }
                }
            }
            return elements;
        }

        /// <summary>
        /// Forwards with allowDirectShapes false.
        /// </summary>
        public static List<Element> elementInstances(Document document, List<BuiltInCategory> categories, List<string> levelNames)
        {
            List<Element> elements = CRevElementIter.elementInstances(document, categories, levelNames, false);
            return elements;
        }

        /// <summary>
        /// Wraps the single levelName into a list and forwards, so matching follows the list
        /// overload's exact-name rule.
        /// </summary>
        public static List<Element> elementInstances(Document document, List<BuiltInCategory> categories, string levelName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool allowDirectShapes)
        {
            List<string> names = null;
            names = new List<string>(); names.Add(levelName);
            List<Element> elements = CRevElementIter.elementInstances(document, categories, names, allowDirectShapes);
            return elements;
        }

        /// <summary>
        /// Forwards with allowDirectShapes false.
        /// </summary>
        public static List<Element> elementInstances(Document document, List<BuiltInCategory> categories, string levelName)
        {
            List<Element> elements = CRevElementIter.elementInstances(document, categories, levelName, false);
            return elements;
        }

        /// <summary>
        /// Unlike the list overloads, this builds its own collector for one category and excludes
        /// element types. It then keeps instances whose level name equals levelName via
        /// string.Equals. A null levelName never matches, and elements with no level are dropped.
        /// </summary>
        public static List<Element> elementInstances(Document document, BuiltInCategory category, string levelName)
        {
            ElementCategoryFilter categoryFilter = null;
            FilteredElementCollector elemCollector = null;
            IList<Element> instances = null;
            List<Element> elements = null;
            CRevElement revElem = null;
            Element elem = null;

            categoryFilter = new ElementCategoryFilter(category);
            elemCollector = new FilteredElementCollector(document);
            elemCollector.WhereElementIsNotElementType();
            elemCollector.WherePasses(categoryFilter);
            instances = elemCollector.ToElements();

            elements = new List<Element>();
            foreach (Element e in instances)
            {
                
                using (revElem = new CRevElement(e))
                {
                    // The null check runs first, so Name is only read on elements that have a
                    // level.
                    if (revElem.level != null && revElem.level.Name.Equals(levelName))
                    {
                        elements.Add(e);
                    }
                }
            }
            return elements;
        }

        /// <summary>
        /// Applies the level filter to the instances that ElementIter returns for these categories
        /// in the given view. An element must both belong to that view's result and sit on the
        /// named level.
        /// </summary>
        public static List<Element> elementInstances(Document document, List<BuiltInCategory> categories, ElementId viewId, string levelName)
        {
            CRevElement revElem = null;
            Element elem = null;
            List<Element> elements = null;
            List<Element> instances = null;

            elements = null;
            elem = null;
            revElem = null;
            instances = ElementIter.ElementInstances(document, categories, viewId);
            elements = new List<Element>();
            foreach (Element e in instances)
            {
                elem = e;
                using (revElem = new CRevElement(elem))
                {
                    if (revElem.level != null && revElem.level.Name.Equals(levelName))
                    {
                        elements.Add(elem);
                    }
                }
            }
            return elements;
        }

        /// <summary>
        /// Returns instances of a category whose numeric parameter lies in [minValue, maxValue],
        /// with both bounds converted from unit to Revit internal units. When paramId is not
        /// greater than zero, no range filter is applied and every non-type instance of the
        /// category is returned. An empty category gives an empty list. If the first instance does
        /// not carry the parameter, an empty list is returned even though other instances might
        /// carry it.
        /// </summary>
        public static List<Element> ElementInstances(Document document, BuiltInCategory category, CSharedParamId paramId, ForgeTypeId unit, double minValue, double maxValue)
        {
            ElementCategoryFilter categoryFilter = null;
            FilteredElementCollector elemCollector = null;
            List<Element> elements = null;
            CElementParameters elemParams = null;
            CParameter param = null;
            List<Element> instances = null;
            ParameterValueProvider provider = null;
            ElementParameterFilter paramFilter = null;
            FilterRule minRule = null, maxRule = null;
            FilterNumericLessOrEqual less = null;
            FilterNumericGreaterOrEqual greater = null;

            categoryFilter = new ElementCategoryFilter(category);
            elemCollector = new FilteredElementCollector(document);
            elemCollector.WhereElementIsNotElementType();
            elemCollector.WherePasses(categoryFilter);
            // This first ToElements reads the category result; the same collector is narrowed
            // further below and read a second time.
            elements = new List<Element>(elemCollector.ToElements());
            if (paramId > 0)
            {
                if (elements == null)
                    return new List<Element>();

                if (elements.Count > 0)
                {

                    // The parameter is resolved on the first element only, and its Id is then used
                    // to test every element of the category.
                    using (elemParams = new CElementParameters(elements[0]))
                    {

                        param = elemParams.parameter(paramId);
                    }

                    if (param == null || !param.paramExists)
                    {
                        return new List<Element>();
                    }
                    //Filter
                    provider = new ParameterValueProvider(param.parameter.Id);

                    // Two inclusive rules, >= min and <= max, each compared with an epsilon of
                    // 0.0001 in internal units. For example, bounds 10 and 20 in the given unit
                    // keep values from 10 through 20 after both are converted.
                    greater = new FilterNumericGreaterOrEqual();
                    less = new FilterNumericLessOrEqual();

                    double minValueInternal = UnitUtils.ConvertToInternalUnits(minValue, unit);
                    minRule = new FilterDoubleRule(provider, greater, minValueInternal, 0.0001);
                    double maxValueInternal = UnitUtils.ConvertToInternalUnits(maxValue, unit);
                    maxRule = new FilterDoubleRule(provider, less, maxValueInternal, 0.0001);
                    List<FilterRule> filterRules = new List<FilterRule>();
                    filterRules.Add(minRule);
                    filterRules.Add(maxRule);
                    paramFilter = new ElementParameterFilter(filterRules);
                    // WherePasses on the existing collector adds the range filter on top of the
                    // category and not-type filters already applied, so the second ToElements
                    // returns only in-range elements of the category.
                    elemCollector.WherePasses(paramFilter);
                }
                // When the category had no elements, this re-reads the collector without a range
                // filter, which still gives an empty list.
                elements = new List<Element>(elemCollector.ToElements());
            }

            return elements;
        }

        /// <summary>
        /// For each SearchVolume, collects elements of the given categories whose bounding box
        /// intersects its Outline. It then keeps those that the volume's IsMatching accepts, given
        /// their valid solids and, for family instances, their transform origin. Results from all
        /// volumes are merged in a dictionary keyed by element id value, so an element hit by
        /// several volumes appears once. An empty searchVolumes list returns an empty list.
        /// </summary>
        public static List<Element> elementInstancesIntersecting(Document document, List<SearchVolume> searchVolumes, List<BuiltInCategory> categories)
        {
            Dictionary<long, Element> elemMap = null;
            SearchVolume searchVolume = null;
            BoundingBoxIntersectsFilter bbIntersectFilter = null;
            LogicalAndFilter categoryAndBBIntersectFilter = null;
            FilteredElementCollector collector = null;
            IList<Element> elements = null;
            Element elem = null;
            CRevDetailedElement detailedElem = null;
            // The tolerance is the application's short-curve tolerance plus 0.0001.
            double searchTolerance = document.Application.ShortCurveTolerance + 1.0 / 10000;
            ICollection<Solid> solids = null;
            FamilyInstance familyInst = null;
            XYZ instPos = null;

            // Module1.avnv is shared static state: it is raised here to at least searchTolerance,
            // stays raised for later calls, and is the tolerance handed to IsMatching.
            if (Module1.avnv < searchTolerance)
                Module1.avnv = searchTolerance;

            elemMap = new Dictionary<long, Element>();

            // The category filter is built once and combined with each volume's own bounding-box
            // filter inside the loop.
            ElementMulticategoryFilter categoryFilter = new ElementMulticategoryFilter(categories);

            foreach (SearchVolume v in searchVolumes)
            {
                searchVolume = v;

                // The bounding-box test is only a coarse pre-filter; the final decision is left to
                // IsMatching.
                bbIntersectFilter = new BoundingBoxIntersectsFilter(searchVolume.Outline);

                categoryAndBBIntersectFilter = new LogicalAndFilter(categoryFilter, bbIntersectFilter);
                collector = new FilteredElementCollector(document);
                collector.WherePasses(categoryAndBBIntersectFilter);

                elements = collector.ToElements();

                foreach (Element e in elements)
                {
                    elem = e;

                    detailedElem = CRevElementFactory.instance.createDetailedElement(elem);

                    // Elements the factory cannot wrap are skipped and never matched.
                    if (detailedElem == null)
                    {
                        continue;
                    }
                    solids = detailedElem.getValidSolids(true);
                    familyInst = elem as FamilyInstance;

                    // Reset for every element, so a non-family element passes null rather than the
                    // previous instance's origin.
                    instPos = null;
                    if (familyInst != null)
                    {
                        instPos = familyInst.GetTransform().Origin;
                    }

                    if (searchVolume.IsMatching(solids, instPos, Module1.avnv))
                    {
                        // The key check stops Dictionary.Add from throwing when a later volume
                        // matches an element already stored.
                        if (!elemMap.ContainsKey(ElemId.GetValue(elem.Id)))
                        {
                            elemMap.Add(ElemId.GetValue(elem.Id), elem);
                        }
                    }
                }
            }

            return new List<Element>(elemMap.Values);
        }

        /// <summary>
        /// Wraps the single category in a list and forwards to the list overload of
        /// elementsInViewSearchCircle.
        /// </summary>
        public static List<Element> elementsInViewSearchCircle(Document document, XYZ searchPoint, double searchradius, BuiltInCategory category)
        {
            List<BuiltInCategory> categories = null;
            categories = new List<BuiltInCategory>(); categories.Add(category);
            List<Element> elements = CRevElementIter.elementsInViewSearchCircle(document, searchPoint, searchradius, categories);
            return elements;
        }

        /// <summary>
        /// Builds a category list from the discipline flags, which can be combined bitwise, and
        /// returns instances of those categories from ElementIter. A discipline of zero returns
        /// null rather than an empty list. Categories shared by several disciplines are appended
        /// once per flag. For example, HVAC plus plumbing puts OST_MechanicalEquipment and
        /// OST_FabricationHangers into the list twice each.
        /// </summary>
        public static List<Element> elementsByDiscipline(Document document, mrvDiscipline.disciplineId discipline, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool includeElectricalCircuits)
        {
            List<Element> elements = null;

            List<BuiltInCategory> categories = null;
            categories = new List<BuiltInCategory>();
            // For zero, every branch and the query are skipped, leaving elements null.
            if (discipline != 0)
            {
                if ((discipline & mrvDiscipline.disciplineId.mrvDiscHVAC) != 0)
                {
                    categories.Add(BuiltInCategory.OST_DuctTerminal);
                    categories.Add(BuiltInCategory.OST_MechanicalEquipment);
                    categories.Add(BuiltInCategory.OST_DuctCurves);
                    categories.Add(BuiltInCategory.OST_FlexDuctCurves);
                    categories.Add(BuiltInCategory.OST_DuctFitting);
                    categories.Add(BuiltInCategory.OST_DuctAccessory);
                    categories.Add(BuiltInCategory.OST_FabricationDuctwork);
                    categories.Add(BuiltInCategory.OST_FabricationHangers);
                }

                if ((discipline & mrvDiscipline.disciplineId.mrvDiscPLB) != 0)
                {
                    categories.Add(BuiltInCategory.OST_PipeCurves);
                    categories.Add(BuiltInCategory.OST_FlexPipeCurves);
                    categories.Add(BuiltInCategory.OST_PipeFitting);
                    categories.Add(BuiltInCategory.OST_PipeAccessory);
                    categories.Add(BuiltInCategory.OST_MechanicalEquipment);
                    categories.Add(BuiltInCategory.OST_PlumbingFixtures);
                    categories.Add(BuiltInCategory.OST_Sprinklers);
                    categories.Add(BuiltInCategory.OST_FabricationPipework);
                    categories.Add(BuiltInCategory.OST_FabricationHangers);
                }

                if ((discipline & mrvDiscipline.disciplineId.mrvDiscEle) != 0)
                {
                    categories.Add(BuiltInCategory.OST_CommunicationDevices);
                    categories.Add(BuiltInCategory.OST_DataDevices);
                    categories.Add(BuiltInCategory.OST_ElectricalEquipment);
                    categories.Add(BuiltInCategory.OST_ElectricalFixtures);
                    categories.Add(BuiltInCategory.OST_FireAlarmDevices);
                    categories.Add(BuiltInCategory.OST_LightingDevices);
                    categories.Add(BuiltInCategory.OST_LightingFixtures);
                    categories.Add(BuiltInCategory.OST_NurseCallDevices);
                    categories.Add(BuiltInCategory.OST_SecurityDevices);
                    categories.Add(BuiltInCategory.OST_TelephoneDevices);
                    categories.Add(BuiltInCategory.OST_Wire);
                    categories.Add(BuiltInCategory.OST_CableTray);
                    categories.Add(BuiltInCategory.OST_CableTrayFitting);
                    categories.Add(BuiltInCategory.OST_Conduit);
                    categories.Add(BuiltInCategory.OST_ConduitFitting);
                    categories.Add(BuiltInCategory.OST_FabricationContainment);
                    categories.Add(BuiltInCategory.OST_FabricationHangers);

                    // Circuits are only added inside the electrical branch, so
                    // includeElectricalCircuits has no effect when the electrical flag is clear.
                    if (includeElectricalCircuits)
                    {
                        categories.Add(BuiltInCategory.OST_ElectricalCircuit);
                    }
                }

                // The line flag maps to detail components only.
                if ((discipline & mrvDiscipline.disciplineId.mrvDiscLine) != 0)
                {
                    categories.Add(BuiltInCategory.OST_DetailComponents);
                }

                if ((discipline & mrvDiscipline.disciplineId.mrvDiscFabric) != 0)
                {
                    categories.Add(BuiltInCategory.OST_MechanicalEquipment);
                }

                // A nonzero value that sets none of the tested bits reaches this call with an
                // empty category list.
                elements = ElementIter.ElementInstances(document, categories);
            }
            return elements;
        }

        /// <summary>
        /// Forwards with includeElectricalCircuits false, so OST_ElectricalCircuit is never
        /// included.
        /// </summary>
        public static List<Element> elementsByDiscipline(Document document, mrvDiscipline.disciplineId discipline)
        {
            List<Element> elements = CRevElementIter.elementsByDiscipline(document, discipline, false);
            return elements;
        }

        #endregion

        /// <summary>
        /// Loads every FamilySymbol type of the category, narrows them by QPD part type and product
        /// family id, and returns the first match or null. "First" follows the order in which the
        /// symbol list is returned, so when several symbols match, that order decides which one
        /// wins.
        /// </summary>
        public static FamilySymbol firstFamilySymbolByFamilyId(Document document, BuiltInCategory category, string productFamilyId, int partTypeQpd)
        {
            List<FamilySymbol> syms = null;

            FamilySymbol fs = null;

            syms = null;
            fs = null;

            syms = ElementIterGeneric.ElementTypes<FamilySymbol>(document, category);

            syms = familySymbolsByFamilyId(syms, productFamilyId, partTypeQpd);


            if (syms != null && syms.Count > 0)
            {
                fs = syms[0];
            }
            else
            {
                fs = null;
            }
            return fs;
        }

        /// <summary>
        /// Same first-or-null choice over a caller-supplied list, but it filters on the family's
        /// Revit part type instead of a QPD part type.
        /// </summary>
        public static FamilySymbol firstFamilySymbolByFamilyId(List<FamilySymbol> fams, PartType partType, string productFamilyId)
        {

            List<FamilySymbol> syms = null;

            FamilySymbol fs = null;

            syms = null;
            fs = null;

            syms = familySymbolsByFamilyId(fams, partType, productFamilyId);


            if (syms != null && syms.Count > 0)
            {
                fs = syms[0];
            }
            else
            {
                fs = null;
            }
            return fs;
        }

        /// <summary>
        /// Combines the category lookup with the PartType filter; returns null when no symbol
        /// matches.
        /// </summary>
        public static FamilySymbol firstFamilySymbolByFamilyId(Document document, BuiltInCategory category, PartType partType, string productFamilyId)
        {
            List<FamilySymbol> syms = null;

            FamilySymbol fs = null;

            syms = null;
            fs = null;

            syms = ElementIterGeneric.ElementTypes<FamilySymbol>(document, category);

            syms = familySymbolsByFamilyId(syms, partType, productFamilyId);


            if (syms != null && syms.Count > 0)
            {
                fs = syms[0];
            }
            else
            {
                fs = null;
            }
            return fs;
        }

        /// <param name="category">BuiltInCategory of device</param>
        /// <param name="partTypeQpd">partTypeId from QPD classification</param>
        public static List<FamilySymbol> familySymbolsByFamilyId(Document document, BuiltInCategory category, string productFamilyId, int partTypeQpd)
        {
            List<FamilySymbol> fams = null;

            // Loads every symbol type of the category and leaves the part-type and
            // product-family-id matching to the list overload.
            fams = ElementIterGeneric.ElementTypes<FamilySymbol>(document, category);

            return familySymbolsByFamilyId(fams, productFamilyId, partTypeQpd);
        }

        /// <summary>
        /// Two-stage filter over symbols. First, the fittingPartType read through
        /// CRevDetailedElement must equal partTypeQpd. Then the productFamilyId stored on the
        /// symbol's Family, read via CMagiProductData, must be non-empty and equal productFamilyId.
        /// Because the id comes from the family, all symbols of a matching family pass together. A
        /// null or empty productFamilyId matches nothing.
        /// </summary>
        public static List<FamilySymbol> familySymbolsByFamilyId(List<FamilySymbol> fams, string productFamilyId, int partTypeQpd)
        {
            string prodFamId = null;

            FamilySymbol fam = null;

            List<FamilySymbol> foundFams = null;

            fam = null;
            prodFamId = null;
            CMagiProductData magiData = null;

            foundFams = new List<FamilySymbol>();

            foreach (FamilySymbol f in fams)
            {
                fam = f;
                bool ptIdDifferent;
                // The wrapper is disposed before the comparison result is used, so only the bool
                // leaves the using block.
                using (CRevDetailedElement dfam = new CRevDetailedElement(fam))
                {
                    ptIdDifferent = dfam.fittingPartType != (int)partTypeQpd;
                }

                if (ptIdDifferent)
                {
                    continue; // this is not fitting of ours
                }

                prodFamId = null;


                magiData = new CMagiProductData(fam.Family);
                prodFamId = magiData.productFamilyId;
                // The string == comparison is ordinal and case-sensitive.
                if (!string.IsNullOrEmpty(prodFamId) && prodFamId == productFamilyId)
                {
                    foundFams.Add(fam);
                }
            }
            return foundFams;
        }

        /// <summary>
        /// Same two-stage match as the QPD overload, but the part type comes from the family's
        /// FAMILY_CONTENT_PART_TYPE parameter and is compared with the integer value of partType.
        /// </summary>
        public static List<FamilySymbol> familySymbolsByFamilyId(List<FamilySymbol> fams, PartType partType, string productFamilyId)
        {
            string prodFamId = null;

            FamilySymbol fam = null;

            List<FamilySymbol> foundFams = null;

            fam = null;
            prodFamId = null;
            CMagiProductData magiData = null;

            foundFams = new List<FamilySymbol>();
            int partTypeId = 0;
            foreach (FamilySymbol f in fams)
            {
                fam = f;
                // Reset for every symbol, so a value read for an earlier family cannot carry over
                // if the read does not set it. A value that stays 0 only matches a PartType whose
                // integer value is 0.
                partTypeId = 0;

                using (CElementParameters magiParams = new CElementParameters(fam.Family))
                {
                    magiParams.tryGetValue(BuiltInParameter.FAMILY_CONTENT_PART_TYPE, ref partTypeId);
                }

                if (partTypeId != (int)partType)
                {
                    continue; // this is not fitting of ours
                }

                prodFamId = null;

                magiData = new CMagiProductData(fam.Family);
                prodFamId = magiData.productFamilyId;
                if (!string.IsNullOrEmpty(prodFamId) && prodFamId == productFamilyId)
                {
                    foundFams.Add(fam);
                }
            }
            return foundFams;
        }

        /// <summary>
        /// Category lookup plus the PartType overload; returns the possibly empty list of matches.
        /// </summary>
        public static List<FamilySymbol> familySymbolsByFamilyId(Document document, BuiltInCategory category, PartType partType, string productFamilyId)
        {
            List<FamilySymbol> fams = null;

            fams = null;
            fams = ElementIterGeneric.ElementTypes<FamilySymbol>(document, category);

            fams = familySymbolsByFamilyId(fams, partType, productFamilyId);
            return fams;
        }

        /// <summary>
        /// Finds the named family in the category and returns every placed instance of each of its
        /// symbols. Returns null when the family is not found, but an empty list when the family
        /// exists without instances, so callers need to handle both.
        /// </summary>
        public static List<FamilyInstance> familyInstances(Document document, BuiltInCategory category, string familyName)
        {
            Family f = null;

            List<FamilyInstance> produFamInstances = null;

            produFamInstances = null;
            f = null;
            f = ElementIter.Family(document, category, familyName);
            if (f == null)
            {
                return null;
            }
            produFamInstances = new List<FamilyInstance>();
            foreach (ElementId famSymId in f.GetFamilySymbolIds())
            {
                // FamilyInstanceFilter keeps only instances of this one symbol, which is why the
                // cast to FamilyInstance below holds.
                FamilyInstanceFilter famSymFilter = new FamilyInstanceFilter(document, famSymId);
                FilteredElementCollector filteredElements = new FilteredElementCollector(document);
                filteredElements.WherePasses(famSymFilter);
                IList<Element> instances = filteredElements.ToElements();

                foreach (Element elem in instances)
                {
                    FamilyInstance inst = (FamilyInstance)elem;
                    produFamInstances.Add(inst);
                }
            }

            return produFamInstances;
        }

        /// <summary>
        /// Collects instances of one category, restricted to the given view, and keeps those whose
        /// type's MAGI_PROD_PT_ID parameter equals partClassId. ptId starts at 0, so if the read
        /// leaves it unchanged, the instance is kept only when partClassId is 0.
        /// </summary>
        public static List<FamilyInstance> familyInstances(Document document, BuiltInCategory category, partClassId partClassId, ElementId viewId)
        {
            ElementCategoryFilter categoryFilter = null;
            ElementClassFilter classFilter = null;
            LogicalAndFilter catClassFilter = null;
            FilteredElementCollector elemCollector = null;
            IList<Element> elements = null;
            List<FamilyInstance> famInstances = null;
            FamilyInstance famInst = null;

            categoryFilter = new ElementCategoryFilter(category);
            // The class filter limits the collected elements to FamilyInstance, so the cast in the
            // loop is valid.
            classFilter = new ElementClassFilter(typeof(FamilyInstance));
            catClassFilter = new LogicalAndFilter(categoryFilter, classFilter);
            elemCollector = new FilteredElementCollector(document, viewId);
            elemCollector.WherePasses(catClassFilter);
            elements = elemCollector.ToElements();
            famInstances = new List<FamilyInstance>();
            foreach (Element elem in elements)
            {
                int ptId = 0;
                CElementParameters.typeParameters(elem).tryGetValue(CParamId.MAGI_PROD_PT_ID, ref ptId);
                if (ptId == (int)partClassId)
                {
                    famInst = (FamilyInstance)elem;
                    famInstances.Add(famInst);
                }
            }

            return famInstances;
        }

        /// <summary>
        /// Same part-class filter as the view overload, but over the whole document and with
        /// partClassId given as an int.
        /// </summary>
        public static List<FamilyInstance> familyInstances(Document document, BuiltInCategory category, int partClassId)
        {
            ElementCategoryFilter categoryFilter = null;
            ElementClassFilter classFilter = null;
            LogicalAndFilter catClassFilter = null;
            FilteredElementCollector elemCollector = null;
            IList<Element> elements = null;
            List<FamilyInstance> famInstances = null;
            FamilyInstance famInst = null;

            categoryFilter = new ElementCategoryFilter(category);
            classFilter = new ElementClassFilter(typeof(FamilyInstance));
            catClassFilter = new LogicalAndFilter(categoryFilter, classFilter);
            elemCollector = new FilteredElementCollector(document);
            elemCollector.WherePasses(catClassFilter);
            elements = elemCollector.ToElements();
            famInstances = new List<FamilyInstance>();
            foreach (Element elem in elements)
            {
                int ptId = 0;
                CElementParameters.typeParameters(elem).tryGetValue(CParamId.MAGI_PROD_PT_ID, ref ptId);
                if (ptId == (int)partClassId)
                {
                    famInst = (FamilyInstance)elem;
                    famInstances.Add(famInst);
                }
            }

            return famInstances;
        }

        /// <summary>
        /// Get FamilySymbol to place specified product with specified connection size.
        /// </summary>
        public static FamilySymbol productFamilySymbol(Document document, Family family, string productCode, double connectionSize)
        {
            CElementParameters elemParams = null;
            FamilySymbol famSymbol = null;
            FamilySymbol showCaseSymbol = null;
            FamilySymbol symbol = null;
            elemParams = null;
            famSymbol = null;
            // Returns the first symbol of the family whose MAGI_PRODUCT_CODE equals productCode
            // and, if it carries a radius parameter, whose radius matches half of connectionSize.
            // MC_R is tested first; MC_R1 is only tested when MC_R is absent. A symbol with
            // neither parameter is accepted on product code alone. Returns null when no symbol
            // qualifies.
            foreach (FamilySymbol sym in family.Symbols())
            {
                famSymbol = sym;
                using (elemParams = new CElementParameters(famSymbol))
                {
                    string sProductCode = null;
                    sProductCode = null;
                    // Symbols without a readable product code are skipped.
                    if (!elemParams.tryGetValue(CSharedParamId.MAGI_PRODUCT_CODE, ref sProductCode))
                    {
                        continue;
                    }
                    if (!sProductCode.Equals(productCode))
                    {
                        continue;
                    }
                    if (elemParams.paramExists("MC_R"))
                    {
                        double conSize = 0;
                        conSize = 0;
                        elemParams.tryGetValue("MC_R", ref conSize);
                        // The stored radius is scaled by 304.8, rounded to one decimal place and
                        // compared exactly with connectionSize / 2. Example: a stored 0.082 gives
                        // 24.9936, which rounds to 25.0 and matches connectionSize 50. A
                        // connectionSize of 50.1 would need 25.05, which a one-decimal value can
                        // never equal.
                        conSize = Math.Round(conSize * 304.8, 1);
                        if (conSize != connectionSize / 2)
                        {
                            // A symbol whose MC_R does not match is skipped outright; its MC_R1,
                            // if any, is never consulted.
                            continue;
                        }
                        showCaseSymbol = famSymbol;
                        break;
                    }
                    if (elemParams.paramExists("MC_R1"))
                    {
                        double conSize1 = 0;
                        elemParams.tryGetValue("MC_R1", ref conSize1);
                        conSize1 = Math.Round(conSize1 * 304.8, 1);
                        if (conSize1 != connectionSize / 2)
                        {
                            continue;
                        }
                        showCaseSymbol = famSymbol;
                        break;
                    }
                    // With no radius parameter, the product code alone decides.
                    showCaseSymbol = famSymbol;
                    break;
                }
            }
            return showCaseSymbol;
        }

        /// <summary>
        /// Resolves the family by category and name first; returns null if there is no such family,
        /// otherwise runs the radius-aware search.
        /// </summary>
        public static FamilySymbol productFamilySymbol(Document document, BuiltInCategory category, string familyName, string productCode, double connectionSize)
        {
            Family f = null;

            f = ElementIter.Family(document, category, familyName);
            if (f == null)
                return null;

            return productFamilySymbol(document, f, productCode, connectionSize);
        }

        /// <summary>
        /// Returns the first symbol of the family whose MAGI_PRODUCT_ID equals productId, or null.
        /// gotProdId is captured inside the using block, so the test after disposal only uses the
        /// string already read.
        /// </summary>
        public static FamilySymbol productFamilySymbol(Document document, Family family, string productId)
        {
            CElementParameters elemParams = null;

            FamilySymbol famSymbol = null;

            FamilySymbol showCaseSymbol = null;

            elemParams = null;
            famSymbol = null;
            string prodId = null;
            bool gotProdId;

            foreach (FamilySymbol s in family.Symbols())
            {
                famSymbol = s;

                prodId = null;

                using (elemParams = new CElementParameters(famSymbol))
                {
                    gotProdId = elemParams.tryGetValue(CParamId.MAGI_PRODUCT_ID, ref prodId);
                }

                // Short-circuit evaluation means Equals is only reached when the read succeeded.
                if (gotProdId && prodId.Equals(productId))
                {
                    showCaseSymbol = famSymbol;
                    break;
                }
            }
            return showCaseSymbol;
        }

        /// <summary>
        /// Looks up the family by name, then searches it by product id; returns null if the family
        /// is missing.
        /// </summary>
        public static FamilySymbol productFamilySymbol(Document document, BuiltInCategory category, string familyName, string productId)
        {
            Family f = null;

            f = ElementIter.Family(document, category, familyName);
            if (f == null)
                return null;

            return productFamilySymbol(document, f, productId);
        }

        /// <summary>
        /// Searches the symbols of every family in the category rather than one family. Returns the
        /// first symbol whose MAGI_PRODUCT_ID equals productId by ordinal ==, or null.
        /// </summary>
        public static FamilySymbol productFamilySymbol(Document document, BuiltInCategory category, string productId)
        {
            CRevElement revElem = null;
            FamilySymbol showCaseSymbol = null;
            FamilySymbol s = null;

            string prodId = null;

            List<FamilySymbol> syms = null;
            showCaseSymbol = null;
            prodId = null;
            revElem = null;

            syms = null;
            syms = new List<FamilySymbol>(ElementIterGeneric.ElementTypes<FamilySymbol>(document, category));
            foreach (FamilySymbol f in syms)
            {
                s = f;

                prodId = null;

                using (revElem = new CRevElement(s))
                {
                    if (!revElem.Parameters.tryGetValue(CParamId.MAGI_PRODUCT_ID, ref prodId))
                    {
                        continue;
                    }

                    if (prodId == productId)
                    {
                        showCaseSymbol = s;
                        break;
                    }
                }
            }
            return showCaseSymbol;
        }

        /// <summary>
        /// Finds elements of the given categories, within the view, whose geometry crosses a small
        /// horizontal circle of 2 mm radius centred on the point. A null point or category list
        /// returns an empty list; otherwise the result is whatever
        /// ElementIter.ElementInstancesIntersecting returns.
        /// </summary>
        public static List<Element> getIntersectedElements(Document document, XYZ instlationPoint, List<BuiltInCategory> category, ElementId viewId)
        {
            CurveArray geomCurves = null;

            List<Element> intersectedElements = null;

            if (instlationPoint == null || category == null)
            {
                return new List<Element>();
            }
            else
            {
                geomCurves = new CurveArray();
                // The arc runs from 0 to 2π on a plane with normal BasisZ through the point,
                // closing it into a full circle. The 2 mm radius is converted to internal units
                // first.
                geomCurves.Append(Arc.Create(Plane.CreateByNormalAndOrigin(XYZ.BasisZ, instlationPoint), UnitUtils.ConvertToInternalUnits(2, UnitTypeId.Millimeters), 0.0, 2 * Math.PI));

                intersectedElements = ElementIter.ElementInstancesIntersecting(document, geomCurves, category, viewId); // All elements of same category which are intersection given plane
            }
            return intersectedElements;
        }

        /// <summary>
        /// Single-category wrapper around the list overload.
        /// </summary>
        public static List<Element> getIntersectedElements(Document document, XYZ instlationPoint, BuiltInCategory category, ElementId viewId)
        {
            List<BuiltInCategory> categories = null;
            categories = new List<BuiltInCategory>(); categories.Add(category);
            List<Element> elements = CRevElementIter.getIntersectedElements(document, instlationPoint, categories, viewId);
            return elements;
        }

        /// <summary>
        /// Compares the view-visible geometry curves of symbolInstance with those of each element
        /// in elementsInView. Returns the elements for which CurveArray.IsIntersecting reports a
        /// hit. When intersectionPoints is not null, one tuple of element id and hit points is
        /// appended per match; the caller's list is added to, not cleared.
        /// </summary>
        public static List<Element> getIntersectedElements(Element symbolInstance, List<Element> elementsInView, ElementId viewId, List<Tuple<ElementId, List<XYZ>>> intersectionPoints)
        {
            List<SetComparisonResult> compareSet = null;

            Element elem = null;

            Options option = null;

            List<Element> interferingSymbols = null;

            List<XYZ> intersectPoints = null;

            View view = null;

            CurveArray symbCurves = null;

            List<Curve> geometryCurves = null;

            CRevElementGeometry reGeom = null;

            CurveArray curves = null;

            List<Curve> geomCurves = null;

            CRevElementGeometry elemGeom = null;

            Document doc = null;

            reGeom = null;
            option = null;
            view = null;
            geomCurves = null;
            symbCurves = null;
            interferingSymbols = null;
            elem = null;
            elemGeom = null;
            geomCurves = null;
            curves = null;
            compareSet = null;
            intersectPoints = null;

            // The document comes from symbolInstance, so viewId is resolved against that document.
            doc = symbolInstance.Document;

            reGeom = new CRevElementGeometry(symbolInstance, false);
            option = new Options();
            option.IncludeNonVisibleObjects = false;
            // If viewId does not resolve to a view, no View is set on the Options used for every
            // geometry read below.
            view = (View)doc.GetElement(viewId);

            if (view != null)
            {
                option.View = view;
            }

            //// Get visible geometry lines from revit assambly
            geomCurves = reGeom.getGeometryCurves(option);

            // The symbol's curves are built once and reused against every candidate.
            curves = geomCurves.CreateFromList();
            //Using CurveArray class between elements

            interferingSymbols = null;

            // Initializing variables
            interferingSymbols = new List<Element>();

            foreach (Element e in elementsInView)
            {
                elem = e;

                if (elem == null || symbolInstance == null)
                {
                    continue;
                }

                // Skips the symbol itself so it is not reported as intersecting its own geometry.
                if (elem.Id.Equals(symbolInstance.Id))
                {
                    continue;
                }

                elemGeom = new CRevElementGeometry(elem, false);

                geometryCurves = null;

                geometryCurves = elemGeom.getGeometryCurves(option);

                symbCurves = geometryCurves.CreateFromList();

                compareSet = null;

                // This comparison set lists Subset, Superset, Overlap and Disjoint; IsIntersecting
                // uses it to decide what counts as a hit.
                compareSet = new List<SetComparisonResult>();
                compareSet.Add(SetComparisonResult.Subset);
                compareSet.Add(SetComparisonResult.Superset);
                compareSet.Add(SetComparisonResult.Overlap);
                compareSet.Add(SetComparisonResult.Disjoint);

                // A fresh point list for each element, so every tuple keeps its own points.
                intersectPoints = new List<XYZ>();

                if (curves.IsIntersecting(symbCurves, compareSet, intersectPoints)) // Check if elements are intersecting
                {
                    interferingSymbols.Add(elem);
                    if (intersectionPoints != null)
                    {
                        intersectionPoints.Add(new Tuple<ElementId, List<XYZ>>(elem.Id, intersectPoints));
                    }
                }
            }
            return interferingSymbols;
        }

        /// <summary>
        /// Gathers the category's elements in the view and runs the curve comparison above against
        /// them, returning the same result and appending to intersectionPoints in the same way.
        /// </summary>
        public static List<Element> getIntersectedElements(Element symbolInstance, BuiltInCategory category, ElementId viewId, List<Tuple<ElementId, List<XYZ>>> intersectionPoints)
        {
            List<Element> elementInstances = null;
            Document document = null;

            elementInstances = null;
            document = symbolInstance.Document;

            elementInstances = ElementIter.ElementInstances(document, category, viewId);

            List<Element> interferingElements = getIntersectedElements(symbolInstance, elementInstances, viewId, intersectionPoints);

            return interferingElements;
        }

        /// <summary>
        /// Builds the symbol's view-visible curves as above, but hands them to
        /// ElementIter.ElementInstancesIntersecting for the category and view instead of comparing
        /// element by element. No intersection points are collected, and the symbol itself is not
        /// excluded here.
        /// </summary>
        public static List<Element> getIntersectedElements(Element symbolInstance, BuiltInCategory category, ElementId viewId)
        {
            var document = symbolInstance.Document;
            var reGeom = new CRevElementGeometry(symbolInstance, false);
            var option = new Options();

            option.IncludeNonVisibleObjects = false;
            var view = (View)document.GetElement(viewId);
            if (view != null)
            {
                option.View = view;
            }

            List<Curve> geomCurves = reGeom.getGeometryCurves(option);
            CurveArray curves = geomCurves.CreateFromList();

            List<Element> elementInstances = ElementIter.ElementInstancesIntersecting(document, curves, category, viewId);

            return elementInstances;
        }
    }
}
