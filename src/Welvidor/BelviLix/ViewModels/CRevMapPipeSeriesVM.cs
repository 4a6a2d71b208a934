/*
 * Maps the pipe sizes of one pipe type onto those of another and records which original size links
 * to which replacement size. The caller sets the two pipe types, the two series keys and
 * optionally storedOriginalPipeSizeItems, then calls collectSizes. collectSizes reads each type's
 * first segment, builds both size lists, and restores saved links or proposes new ones through
 * preMap and findClosest. The link and unlink commands then edit the current items of the two
 * lists, and the OK command copies the linked original items into sizeListVMItems. Replacement Ids
 * equal their list positions, so linkId doubles as an index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;

using System.Windows.Data;
using Welvidor.WPFAPI.Utils;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.ViewModels;
using System.Xml.Serialization;
using Welvidor.BelviLix;


namespace Welvidor.BelviLix.ViewModels
{
    [DefaultMember("Item")]
    public class CRevMapPipeSeriesVM : WindowVM
    {
        /// <summary>
        /// Previously saved links, which may be null. collectSizes matches these entries by the
        /// series pair and the rounded diameters to restore links, and treats the pair as new when
        /// no entry carries it.
        /// </summary>
        public List<CRevPipeSizeItemVM> storedOriginalPipeSizeItems;

        /// <summary>
        /// Series keys compared with the stored items' originalPipeSeries and replacePipeSeries.
        /// Both must be set before collectSizes, which copies them onto every item it builds.
        /// </summary>
        public virtual string originalSeries
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public virtual string replacementSeries
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Filled by collectSizes from the curve type's family-and-type name parameter. The
        /// user-code pair below comes from the shared code parameter, and the segment pair from the
        /// segment name.
        /// </summary>
        public virtual string originalSeriesDescription
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public virtual string replacementSeriesDescription
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public virtual string originalSeriesUserCode
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public virtual string replacementSeriesUserCode
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public virtual string originalSeriesSegment
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        public virtual string replacementSeriesSegment
        {
            get { return PropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Built by collectSizes over lists of CRevPipeSizeItemVM; the commands act on each view's
        /// CurrentItem.
        /// </summary>
        public virtual ListCollectionView originalSizes
        {
            get { return PropertyValue<ListCollectionView>(); }
            set { SetPropertyValue(value); }
        }
        public virtual ListCollectionView replacementSizes
        {
            get { return PropertyValue<ListCollectionView>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Rounded millimetre diameters in segment order, appended by collectSizes for each size it
        /// reads.
        /// </summary>
        public List<Double> dNominalOriginal;
        public List<Double> dInOriginal;
        public List<Double> dOutOriginal;
        public List<Double> dNominalReplacement;
        public List<Double> dInReplacement;
        public List<Double> dOutReplacement;
        /// <summary>
        /// Receives the linked original items when OK runs; okClicked clears it first, so it must
        /// be assigned beforehand.
        /// </summary>
        public List<CRevPipeSizeItemVM> sizeListVMItems;

        /// <summary>
        /// Set by collectSizes. preMap reads replacementSegment, so it must be set before any
        /// pre-mapping.
        /// </summary>
        public virtual PipeSegment originalSegment
        {
            get { return PropertyValue<PipeSegment>(); }
            set { SetPropertyValue(value); }
        }
        public virtual PipeSegment replacementSegment
        {
            get { return PropertyValue<PipeSegment>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Inputs to collectSizes, which casts them to MEPCurveType to reach their routing
        /// preferences.
        /// </summary>
        public virtual ElementType originalPipeType
        {
            get { return PropertyValue<ElementType>(); }
            set { SetPropertyValue(value); }
        }
        public virtual ElementType replacementPipeType
        {
            get { return PropertyValue<ElementType>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Only the six diameter lists are created here; sizeListVMItems and
        /// storedOriginalPipeSizeItems stay null until assigned.
        /// </summary>
        public CRevMapPipeSeriesVM()
        {
            dNominalOriginal = new List<Double>();
            dInOriginal = new List<Double>();
            dOutOriginal = new List<Double>();
            dNominalReplacement = new List<Double>();
            dInReplacement = new List<Double>();
            dOutReplacement = new List<Double>();
            // The create and unlink commands get can-execute checks; the OK command has none.
            createLinkClickedCmd = new RelayCommand(param => createLinkClicked(param), param => canCreateLinkExecute(param));
            unLinkClickedCmd = new RelayCommand(param => unLinkClicked(param), param => canUnLinkExecute(param));
            okClickedCmd = new RelayCommand(param => okClicked(param));
        }

        /// <summary>
        /// Returns false when either type's segment rule lookup yields null or its part is not a
        /// PipeSegment, before either size list is built. Otherwise it fills the description fields
        /// and both size lists and returns true.
        /// </summary>
        public bool collectSizes(Document doc)
        {
            bool pass = true;
            PipeSegment originalPipeSegment = null;
            PipeSegment replacementPipeSegment = null;
            CRevCurveType originalPipeCurveType = null;
            CRevCurveType replacementPipeCurveType = null;
            RoutingPreferenceRule rule = null;
            bool isNew = false;
            // isNew is true when there are no stored items, the stored list is empty, or no stored
            // entry has this series pair. Only then are unmatched sizes pre-mapped automatically.
            if (storedOriginalPipeSizeItems != null)
            {
                bool found = false;
                foreach (CRevPipeSizeItemVM item in storedOriginalPipeSizeItems)
                {
                    // This first loop only decides isNew; sizes are matched again per diameter
                    // further down.
                    if (item.originalPipeSeries.Equals(originalSeries) && item.replacePipeSeries.Equals(replacementSeries))
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                    isNew = true;
                if (storedOriginalPipeSizeItems.Count == 0)
                    isNew = true;
            }
            else
                isNew = true;
            originalPipeSegment = null;
            replacementPipeSegment = null;
            originalPipeCurveType = new CRevCurveType(originalPipeType as MEPCurveType);
            replacementPipeCurveType = new CRevCurveType(replacementPipeType as MEPCurveType);
            rule = null;
            // Only rule 0 of the Segments group is consulted, so a type with several segment rules
            // contributes just its first segment.
            rule = originalPipeCurveType.routingPreferenceRule(RoutingPreferenceRuleGroupType.Segments, 0);
            if (rule != null)
                originalPipeSegment = doc.GetElement(rule.MEPPartId) as PipeSegment;
            rule = replacementPipeCurveType.routingPreferenceRule(RoutingPreferenceRuleGroupType.Segments, 0);
            if (rule != null)
                replacementPipeSegment = doc.GetElement(rule.MEPPartId) as PipeSegment;
            if (originalPipeSegment != null)
            {
                string strVal = null;
                string strVal2 = null;
               
                // The name and code parameters are read from the curve type, not the segment; the
                // segment supplies only its Name.
                using (CElementParameters origParams = new CElementParameters(originalPipeCurveType.curveType))
                {
                    origParams.tryGetValue<string>(BuiltInParameter.SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM, ref strVal);
                    origParams.tryGetValue<string>(CSharedParamId.CommonQpdCodeParameter, ref strVal2);

                    originalSeriesDescription = strVal;
                    originalSeriesUserCode = strVal2;
                    originalSeriesSegment = originalPipeSegment.Name;
                    originalSegment = originalPipeSegment;
                }
            }
            else
                return false;
            // The replacement segment is stored here, before the original sizes loop, because
            // preMap reads replacementSegment.
            if (replacementPipeSegment != null)
            {
                string strVal = null;
                string strVal2 = null;

                using (CElementParameters replacementParams = new CElementParameters(replacementPipeCurveType.curveType))
                {
                    replacementParams.tryGetValue<string>(BuiltInParameter.SYMBOL_FAMILY_AND_TYPE_NAMES_PARAM, ref strVal);
                    replacementParams.tryGetValue<string>(CSharedParamId.CommonQpdCodeParameter, ref strVal2);

                    replacementSeriesDescription = strVal;
                    replacementSeriesUserCode = strVal2;
                    replacementSeriesSegment = replacementPipeSegment.Name;
                    replacementSegment = replacementPipeSegment;
                }
            }
            else
            { return false;
            }

            ICollection<MEPSize> origSizes = originalPipeSegment.GetSizes();
            ICollection<MEPSize> replSizes = replacementPipeSegment.GetSizes();
            List<CRevPipeSizeItemVM> orItems = new List<CRevPipeSizeItemVM>();
            int i = 0;
            foreach(MEPSize size in origSizes)
            {
                // Revit stores lengths in feet; converting and rounding to 0.1 mm turns, for
                // example, 0.0820210 ft into 25.0 mm. The same rounding is used on both segments'
                // sizes and in preMap, so the exact == comparisons compare like with like.
                double nominal = Math.Round(UnitUtils.ConvertFromInternalUnits(size.NominalDiameter, UnitTypeId.Millimeters), 1);
                double inner = Math.Round(UnitUtils.ConvertFromInternalUnits(size.InnerDiameter, UnitTypeId.Millimeters), 1);
                double outer = Math.Round(UnitUtils.ConvertFromInternalUnits(size.OuterDiameter, UnitTypeId.Millimeters), 1);
                dNominalOriginal.Add(nominal);
                dInOriginal.Add(inner);
                dOutOriginal.Add(outer);
                CRevPipeSizeItemVM orItem = new CRevPipeSizeItemVM();
                bool isOldInStorage = false;
                if (storedOriginalPipeSizeItems != null)
                {
                    // This matches on the series pair and the three rounded diameters. If several
                    // stored items match, the last one wins, because the loop does not break.
                    foreach (CRevPipeSizeItemVM item in storedOriginalPipeSizeItems)
                    {
                        if (item.originalPipeSeries.Equals(originalSeries) && item.replacePipeSeries.Equals(replacementSeries) && nominal == item.originalDn && inner == item.originalDin && outer == item.originalDout )
                        {
                            // A matched stored item is copied field by field, keeping its saved Id
                            // and link, and is locked as Unchangeable so it is not re-mapped.
                            orItem.Text1 = item.Text1;
                            orItem.Text2 = item.Text2;
                            orItem.Text3 = item.Text3;
                            orItem.Text4 = item.Text4;
                            orItem.Id = item.Id;
                            orItem.isLinked = item.isLinked;
                            orItem.linkIdString = item.linkIdString;
                            orItem.linkId = item.linkId;
                            orItem.originalPipeSeries = item.originalPipeSeries;
                            orItem.replacePipeSeries = item.replacePipeSeries;
                            orItem.originalDn = item.originalDn;
                            orItem.originalDin = item.originalDin;
                            orItem.originalDout = item.originalDout;
                            orItem.replaceDn = item.replaceDn;
                            orItem.replaceDin = item.replaceDin;
                            orItem.replaceDout = item.replaceDout;
                            orItem.Role = RoleType.Unchangeable;
                            isOldInStorage = true;

                        }
                    }
                }
                // A size without a stored match is shown unlinked with Role None, and its Id and
                // Text4 are its position i in the segment's size list.
                if (!isOldInStorage)
                {
                    orItem.Text1 = nominal.ToString();
                    orItem.Text2 = inner.ToString();
                    orItem.Text3 = outer.ToString();
                    orItem.Text4 = i.ToString();
                    orItem.Id = i;
                    orItem.isLinked = false;
                    orItem.originalPipeSeries = originalSeries;
                    orItem.replacePipeSeries = replacementSeries;
                    orItem.originalDn = nominal;
                    orItem.originalDin = inner;
                    orItem.originalDout = outer;
                    orItem.Role = RoleType.None;
                    // For a new series pair, preMap links this size to the replacement whose inner
                    // diameter findClosest picks, sets replaceDn/Din/Dout from it, and marks the
                    // item Automatic. preMap always returns true, so each unmatched original gets
                    // a link here.
                    if (isNew == true)
                    {

                        int nLinkId = -1;
                        string linkString = string.Empty;
                        double newDn = 0;
                        double newDin = 0;
                        double newDout = 0;
                        if (preMap(inner, ref nLinkId, ref linkString, ref newDn, ref newDin, ref newDout) == true)
                        {
                            orItem.isLinked = true;
                            orItem.linkIdString = linkString;
                            orItem.linkId = nLinkId;
                            orItem.replaceDn = newDn;
                            orItem.replaceDin = newDin;
                            orItem.replaceDout = newDout;
                            orItem.Role = RoleType.Automatic;
                        }
                    }
                }

                // Items are added in segment order, so an item's position in originalSizes equals
                // its i unless a stored Id was restored.
                orItems.Add(orItem);
                i++;

            }
            originalSizes = new ListCollectionView(orItems);

            List<CRevPipeSizeItemVM> repItems = new List<CRevPipeSizeItemVM>();
            i = 0;
            // Replacement items keep their own diameters in their originalDn/Din/Dout fields;
            // createLinkClicked copies those into the original item's replace fields.
            foreach (MEPSize size in replSizes)
            {
                double nominal = Math.Round(UnitUtils.ConvertFromInternalUnits(size.NominalDiameter, UnitTypeId.Millimeters), 1);
                double inner = Math.Round(UnitUtils.ConvertFromInternalUnits(size.InnerDiameter, UnitTypeId.Millimeters), 1);
                double outer = Math.Round(UnitUtils.ConvertFromInternalUnits(size.OuterDiameter, UnitTypeId.Millimeters), 1);
                dNominalReplacement.Add(nominal);
                dInReplacement.Add(inner);
                dOutReplacement.Add(outer);
                CRevPipeSizeItemVM repItem = new CRevPipeSizeItemVM();
                bool isOldInStorage = false;
                if (storedOriginalPipeSizeItems != null)
                {
                    foreach (CRevPipeSizeItemVM item in storedOriginalPipeSizeItems)
                    {
                        // A replacement size is shown as linked and locked when some stored entry
                        // for this pair lists its diameters as the replacement sizes.
                        if (item.originalPipeSeries.Equals(originalSeries) && item.replacePipeSeries.Equals(replacementSeries) && nominal == item.replaceDn && inner == item.replaceDin && outer == item.replaceDout)
                        {
                            repItem.Text1 = nominal.ToString();
                            repItem.Text2 = inner.ToString();
                            repItem.Text3 = outer.ToString();
                            repItem.Text4 = i.ToString();
                            repItem.Id = i;
                            repItem.isLinked = true;
                            repItem.originalPipeSeries = originalSeries;
                            repItem.replacePipeSeries = replacementSeries;
                            repItem.originalDn = nominal;
                            repItem.originalDin = inner;
                            repItem.originalDout = outer;
                            // Replacement items show the "Linked" text from CRevString.localStr
                            // rather than a size.
                            repItem.linkIdString = CRevString.localStr(73252, "Linked");
                            repItem.Role = RoleType.Unchangeable;
                            isOldInStorage = true;
                        }
                    }
                }
                if (!isOldInStorage)
                {
                    repItem.Text1 = nominal.ToString();
                    repItem.Text2 = inner.ToString();
                    repItem.Text3 = outer.ToString();
                    repItem.Text4 = i.ToString();
                    repItem.Id = i;
                    repItem.isLinked = false;
                    repItem.originalPipeSeries = originalSeries;
                    repItem.replacePipeSeries = replacementSeries;
                    repItem.originalDn = nominal;
                    repItem.originalDin = inner;
                    repItem.originalDout = outer;
                    repItem.Role = RoleType.Any;
                    if (isNew == true)
                    {
                        // preMap's linkId is an index into the replacement sizes, and Ids here
                        // equal that index. So an original whose linkId equals this Id marks the
                        // replacement as automatically linked; otherwise it keeps Role Any.
                        foreach (CRevPipeSizeItemVM check in orItems)
                        {
                            if (check.linkId == repItem.Id)
                            {
                                repItem.Role = RoleType.Automatic;
                                repItem.isLinked = true;
                                repItem.linkIdString = CRevString.localStr(73252, "Linked");
                                break;
                            }
                        }
                    }
      
                }
                repItems.Add(repItem);
                i++;

            }
            replacementSizes = new ListCollectionView(repItems);
            return true;
        }
        /// <summary>
        /// Finds the replacement size whose rounded inner diameter findClosest picks for dIn and
        /// returns it through the ref parameters. linkId receives its index, and linkIdString gets
        /// the nominal diameter as text. Example: inner sizes 10.0, 15.0, 20.0 and dIn 12.0 give
        /// index 1 and the 15.0 size. The replacement segment needs at least one size, since
        /// findClosest reads data[0].
        /// </summary>
        public bool preMap(double dIn, ref int linkId, ref string linkIdString, ref double replaceDn, ref double replaceDin, ref double replaceDout)
        {
            double outer;
            double inner;
            ICollection<MEPSize> replSizes = replacementSegment.GetSizes();
            List<double> innerList = null;
            innerList = new List<Double>();
            foreach (MEPSize repSize in replSizes)
            {
                double ins = UnitUtils.ConvertFromInternalUnits(repSize.InnerDiameter, UnitTypeId.Millimeters);

                ins = Math.Round(ins, 1);
                innerList.Add(ins);

            }
            double closestIn = findClosest(innerList, dIn, ref linkId);
            

            // This second pass recomputes the same rounded values, so closestIn, taken from
            // innerList, matches the first size with that inner diameter.
            foreach (MEPSize size in replSizes)
            {
                double nominal = UnitUtils.ConvertFromInternalUnits(size.NominalDiameter, UnitTypeId.Millimeters);
                inner = UnitUtils.ConvertFromInternalUnits(size.InnerDiameter, UnitTypeId.Millimeters);
                outer = UnitUtils.ConvertFromInternalUnits(size.OuterDiameter, UnitTypeId.Millimeters);
                nominal = Math.Round(nominal, 1);
                inner = Math.Round(inner, 1);
                outer = Math.Round(outer, 1);
                if (closestIn == inner)
                {
                    replaceDn = nominal;
                    replaceDin = inner;
                    replaceDout = outer;
                    linkIdString = nominal.ToString();
                    break;
                }
            }
            GC.KeepAlive(this);

            return true;
        }
        /// <summary>
        /// Binary search over data treated as ascending; index receives the position of the
        /// returned value. Values at or beyond either end clamp to the first or last entry, an
        /// exact hit returns that entry, and an empty list throws on data[0].
        /// </summary>
        public double findClosest(List<double> data, double value, ref int index)
        {
            double retval = 0;
            if (value <= data[0])
            {
                index = 0;
                retval = data[0];
                GC.KeepAlive(this);
                return retval;
            }
            else if (value >= data[data.Count - 1])
            {
                index = data.Count - 1;
                retval = data[data.Count - 1];
                GC.KeepAlive(this);
                return retval;
            }
            // end is exclusive, so middle stays within 0 to Count-1.
            int begin = 0, end = data.Count;
            int middle = 0;
            while (begin < end)
            {
                middle = (begin + end) / 2;
                if (data[middle] == value)
                {
                    index = middle;
                    retval = data[middle];
                    GC.KeepAlive(this);
                    return retval;
                }
                // When value lies strictly between two neighbours, getClosest returns the larger
                // of them, so the upper neighbour is chosen. For 10, 15, 20 and value 16, middle 1
                // holds 15, 16 < 20, and index 2 with 20 is returned.
                if (value < data[middle])
                {
                    if (middle > 0 && value > data[middle - 1])
                    {
                        double res = getClosest(data[middle - 1], data[middle], value);
                        if (res == data[middle])
                        {
                            index = middle;
                            retval = data[middle];
                            GC.KeepAlive(this);
                            return retval;
                        }
                        else if (res == data[middle - 1])
                        {
                            index = middle - 1;
                            retval = data[middle - 1];
                            GC.KeepAlive(this);
                            return retval;
                        }
                    }
                    end = middle;
                }
                else
                {
                    if (middle < data.Count - 1 && value < data[middle + 1])
                    {
                        double res = getClosest(data[middle], data[middle + 1], value);
                        if (res == data[middle])
                        {
                            index = middle;
                            retval = data[middle];
                            GC.KeepAlive(this);
                            return retval;
                        }
                        else if (res == data[middle + 1])
                        {
                            index = middle + 1;
                            retval = data[middle + 1];
                            GC.KeepAlive(this);
                            return retval;
                        }
                    }
                    begin = middle + 1;
                }
            }
            // After the loop, the last middle probed is returned.
            index = middle;
            retval = data[middle];
            GC.KeepAlive(this);
            return retval;
        }

        /// <summary>
        /// Returns whichever of val1 and val2 is larger; target does not affect the result, so (10,
        /// 15, 12) gives 15.
        /// </summary>
        public double getClosest(double val1, double val2, double target)
        {
            double retval = 0;
            if (val2 > val1)
            {
                retval = val2;
            }
            else
            {
                retval = val1;
            }
            return retval;
        }

        public RelayCommand createLinkClickedCmd { get; set; }
        /// <summary>
        /// Always allows linking; createLinkClicked itself needs a current item in both lists.
        /// </summary>
        protected bool canCreateLinkExecute(object dmy)
        {
            bool canExec = true;
            return canExec;
        }
        /// <summary>
        /// Both lists must have a current item, or this throws on null. Both items are marked
        /// linked. The original item's linkIdString shows the replacement's nominal text.
        /// </summary>
        protected void createLinkClicked(object obj)
        {
            CRevPipeSizeItemVM origItem = null;
            CRevPipeSizeItemVM replItem = null;
            origItem = null;
            origItem = originalSizes.CurrentItem as CRevPipeSizeItemVM;
            replItem = replacementSizes.CurrentItem as CRevPipeSizeItemVM;
            // Ids are stored both ways, but a replacement linked by several originals keeps only
            // the latest original's Id. unLinkClicked therefore scans the originals instead of
            // relying on it.
            origItem.linkId = (int)replItem.Id;
            replItem.linkId = (int)origItem.Id;
            origItem.isLinked = true;
            replItem.isLinked = true;
            origItem.linkIdString = replItem.Text1;
            replItem.linkIdString = CRevString.localStr(73252, "Linked");
            // The replacement item's originalDn/Din/Dout hold its own diameters (see
            // collectSizes), so they become this original's replacement sizes.
            origItem.replaceDn = replItem.originalDn;
            origItem.replaceDin = replItem.originalDin;
            origItem.replaceDout = replItem.originalDout;
            origItem.Role = RoleType.Unchangeable;
            replItem.Role = RoleType.Unchangeable;
            origItem.refresh();
            replItem.refresh();
            GC.KeepAlive(this);
        }

        public RelayCommand okClickedCmd { get; set; }
        /// <summary>
        /// Collects every original item with isLinked true into sizeListVMItems, in list order,
        /// replacing its previous contents.
        /// </summary>
        protected void okClicked(object obj)
        {
            bool stop = true;
            sizeListVMItems.Clear();
            foreach (CRevPipeSizeItemVM item in originalSizes)
            {
                if (item.isLinked == stop && sizeListVMItems != null)
                    sizeListVMItems.Add(item);
            }
            GC.KeepAlive(this);

        }

        public RelayCommand unLinkClickedCmd { get; set; }
        /// <summary>
        /// Enabled only when the current original item is linked; a null view or no current item
        /// disables it.
        /// </summary>
        protected bool canUnLinkExecute(object dmy)
        {
            bool canExec = (originalSizes?.CurrentItem as CRevPipeSizeItemVM)?.isLinked == true;
            return canExec;
        }
        /// <summary>
        /// linkId is used as a position in replacementSizes, which holds because replacement Ids
        /// equal their list positions. Only a linked item is unlinked (canUnLinkExecute): an
        /// unlinked item's linkId -1 would make GetItemAt fail.
        /// </summary>
        protected void unLinkClicked(object obj)
        {
            bool stop = true;
            CRevPipeSizeItemVM origItem = null;
            CRevPipeSizeItemVM replItem = null;
            origItem = originalSizes.CurrentItem as CRevPipeSizeItemVM;
            // linkId is read here, before it is reset to -1 below, because it locates the
            // replacement item.
            replItem = replacementSizes.GetItemAt(origItem.linkId) as CRevPipeSizeItemVM;
            origItem.isLinked = false;
            origItem.doNotChange = true;
            origItem.linkId = -1;
            origItem.linkIdString = string.Empty;
            origItem.Role = RoleType.None;
            // Several originals may share one replacement. So the replacement is reset to unlinked
            // with Role Any only when no other linked original of this series pair still points to
            // its Id.
            bool common = false;
            foreach (CRevPipeSizeItemVM check in originalSizes)
            {
                if (check.isLinked == stop && check.originalPipeSeries.Equals(originalSeries) && check.replacePipeSeries.Equals(replacementSeries) && check.linkId == replItem.Id)
                    common = true;
            }

            if (common == false)
            {
                replItem.isLinked = false;
                replItem.linkId = -1;
                replItem.linkIdString = string.Empty;
                replItem.Role = RoleType.Any;
                
            }
            GC.KeepAlive(this);

        }
    }
}
