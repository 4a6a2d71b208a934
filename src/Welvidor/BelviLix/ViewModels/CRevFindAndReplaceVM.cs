/*
 * View model for a product find-and-replace window. Three target trees, one per discipline, and
 * two source trees (project and dataset) hold the products. getSelectedProducts turns the current
 * selections into a valid target/source pair, and that pair enables the apply command. Applying
 * calls the injected replace function and adds its result as a numbered report tab. A report's
 * request to show an element goes to the injected action and opens the preview. A chosen name
 * format is sent through Messenger.Default and all trees are refreshed. CRevFrProductNameFormat
 * describes such a format as an ordered pair of distinct name parts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Data;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;

using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.ViewModels;

using Welvidor.WPFAPI;
using Welvidor.WPFAPI.Message;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Generic;
using Welvidor.WPFAPI.ViewModels.Utils;

namespace Welvidor.BelviLix.ViewModels
{
    [System.Reflection.DefaultMember("Item")]
    public partial class CRevFindAndReplaceVM
        : CRevPrjectProductManageBaseVM
    {
        /// <summary>
        /// replaceFunc fills a CRevOperationResult and returns whether the replace succeeded.
        /// showElementAct receives the element id from a report.
        /// </summary>
        public CRevFindAndReplaceVM(Func<CRevOperationResult, bool> replaceFunc, Action<long> showElementAct)
        {
            Action<object> ext;
            Predicate<object> expred;
            CRevFrReportTabVM tab;
            ObservableCollection<CRevFrReportTabVM> tabs;

            // The range is set before the trees exist. Its setter skips the tree filtering because
            // InUse is checked first.
            replaceRange = (int)FrReplaceRange.AllInDataset;
            datasetTabHeader = CRevString.localStr(57004, "Loading...");
            selectedTargetTab = 0;
            selectedSourceTab = 0;

            // "<" matches the initial collapsed preview. The showPreview setter switches it
            // between "<" and ">".
            togglePreviewText = "<";

            // formats has no setter, so the list is stored straight into the property store.
            SetPropertyValue<ListCollectionView>("formats", createFormatList());

            // Each target tree is limited to one discipline and to that discipline's product type
            // filter.
            projectTreeVent = new CRevFrProjectTreeVM(ViewDiscipline.Mechanical, CRevVentOperations.productTypeFilter);
            projectTreePipe = new CRevFrProjectTreeVM(ViewDiscipline.Plumbing, CRevPipeOperations.productTypeFilter);
            projectTreeElec = new CRevFrProjectTreeVM(ViewDiscipline.Electrical, CRevElecOperations.productTypeFilter);
            projectSourceTree = new CRevFrProjectTreeVM();
            datasetSourceTree = new CRevFrProjectTreeVM();

            m_replaceFunc = replaceFunc;
            m_showElementAct = showElementAct;

            tabs = new ObservableCollection<CRevFrReportTabVM>();

            ext = new Action<object>(applyButtonCmdExecute);
            expred = new Predicate<object>(canApplyButtonCmdExecute);
            applyCommand = new RelayCommand(ext, expred);
            ext = new Action<object>(togglePreviewButtonCmdExecute);
            togglePreviewCommand = new RelayCommand(ext);

            // The placeholder tab has Id -1, which applyButtonCmdExecute uses to find it and
            // remove it on the first successful run.
            tab = new CRevFrReportTabVM(CRevString.localStr(57006, "Empty"));
            tab.Id = -1;
            tabs.Add(tab);
            reportTabs = new ListCollectionView(tabs);
        }

        /// <summary>
        /// Plain field with no change notification. applySelectionProductFilter reads it only when
        /// the range is AllSelectedInProject.
        /// </summary>
        public List<CRevProjectProductItem> targetProductSelection
        {
            get { return m_targetProductSelection; }
            set { m_targetProductSelection = value; }
        }

        public virtual CRevFrProjectTreeVM projectTreeVent
        {
            get
            {
                var val = PropertyValue<CRevFrProjectTreeVM>("projectTreeVent");
                return (CRevFrProjectTreeVM)val;
            }
            set
            {
                SetPropertyValue<CRevFrProjectTreeVM>("projectTreeVent", value);
            }
        }

        public virtual CRevFrProjectTreeVM projectTreePipe
        {
            get
            {
                var val = PropertyValue<CRevFrProjectTreeVM>("projectTreePipe");
                return (CRevFrProjectTreeVM)val;
            }
            set
            {
                SetPropertyValue<CRevFrProjectTreeVM>("projectTreePipe", value);
            }
        }

        public virtual CRevFrProjectTreeVM projectTreeElec
        {
            get
            {
                var val = PropertyValue<CRevFrProjectTreeVM>("projectTreeElec");
                return (CRevFrProjectTreeVM)val;
            }
            set
            {
                SetPropertyValue<CRevFrProjectTreeVM>("projectTreeElec", value);
            }
        }

        public virtual CRevFrProjectTreeVM projectSourceTree
        {
            get
            {
                var val = PropertyValue<CRevFrProjectTreeVM>("projectSourceTree");
                return (CRevFrProjectTreeVM)val;
            }
            set
            {
                SetPropertyValue<CRevFrProjectTreeVM>("projectSourceTree", value);
            }
        }

        public virtual CRevFrProjectTreeVM datasetSourceTree
        {
            get
            {
                var val = PropertyValue<CRevFrProjectTreeVM>("datasetSourceTree");
                return (CRevFrProjectTreeVM)val;
            }
            set
            {
                SetPropertyValue<CRevFrProjectTreeVM>("datasetSourceTree", value);
            }
        }

        public virtual string datasetTabHeader
        {
            get
            {
                var val = PropertyValue<string>("datasetTabHeader");
                return (string)val;
            }
            set
            {
                SetPropertyValue<string>("datasetTabHeader", value);
            }
        }

        public virtual string togglePreviewText
        {
            get
            {
                var val = PropertyValue<string>("togglePreviewText");
                return (string)val;
            }
            set
            {
                SetPropertyValue<string>("togglePreviewText", value);
            }
        }

        public virtual bool showPrProperties
        {
            get
            {
                var val = PropertyValue<bool>("showPrProperties");
                return bool.Parse(val.ToString());
            }
            set
            {
                SetPropertyValue<bool>("showPrProperties", value);
            }
        }

        public virtual bool enableSelectionRange
        {
            get
            {
                var val = PropertyValue<bool>("enableSelectionRange");
                return bool.Parse(val.ToString());
            }
            set
            {
                SetPropertyValue<bool>("enableSelectionRange", value);
            }
        }

        public virtual int prPropertiesResult
        {
            get
            {
                var val = PropertyValue<int>("prPropertiesResult");
                return int.Parse(val.ToString());
            }
            set
            {
                SetPropertyValue<int>("prPropertiesResult", value);
            }
        }

        public virtual object prPropertiesTarget
        {
            get
            {
                var val = PropertyValue<object>("prPropertiesTarget");
                return (object)val;
            }
            set
            {
                SetPropertyValue<object>("prPropertiesTarget", value);
            }
        }

        public virtual int selectedTargetTab
        {
            get
            {
                var val = PropertyValue<int>("selectedTargetTab");
                return int.Parse(val.ToString());
            }
            set
            {
                SetPropertyValue<int>("selectedTargetTab", value);
            }
        }

        public virtual int selectedSourceTab
        {
            get
            {
                var val = PropertyValue<int>("selectedSourceTab");
                return int.Parse(val.ToString());
            }
            set
            {
                SetPropertyValue<int>("selectedSourceTab", value);
            }
        }

        public virtual ListCollectionView reportTabs
        {
            get
            {
                var val = PropertyValue<ListCollectionView>("reportTabs");
                return (ListCollectionView)val;
            }
            set
            {
                SetPropertyValue<ListCollectionView>("reportTabs", value);
            }
        }

        public virtual ListCollectionView formats
        {
            get
            {
                var val = PropertyValue<ListCollectionView>("formats");
                return (ListCollectionView)val;
            }
        }

        public virtual SimpleItemVM selectedFormatItem
        {
            get
            {
                var val = PropertyValue<SimpleItemVM>("selectedFormatItem");
                return (SimpleItemVM)val;
            }
            set
            {
                SetPropertyValue<SimpleItemVM>("selectedFormatItem", value);
                onFormatChanged();
            }
        }

        /// <summary>
        /// Persisted id of the chosen name format. It matches the Id (the format's hash code) given
        /// to each list item in createFormatList, and 0 means no choice.
        /// </summary>
        [RestorableProperty]
        public virtual long selectedFormat
        {
            get
            {
                var val = PropertyValue<long>("selectedFormat");
                return long.Parse(val.ToString());
            }
            set
            {
                SetPropertyValue<long>("selectedFormat", value);
            }
        }

        public bool showPreview
        {
            get
            {
                var val = PropertyValue<bool>("showPreview");
                return bool.Parse(val.ToString());
            }
            set
            {
                SetPropertyValue<bool>("showPreview", value);

                if (value == true)
                {
                    togglePreviewText = ">";
                }
                else
                {
                    togglePreviewText = "<";
                }
            }
        }

        /// <summary>
        /// Changing the range re-filters the target trees right away, but only once InUse is true.
        /// </summary>
        public int replaceRange
        {
            get
            {
                var val = PropertyValue<int>("replaceRange");
                return int.Parse(val.ToString());
            }
            set
            {
                SetPropertyValue<int>("replaceRange", value);
                if (InUse)
                {
                    applySelectionProductFilter();
                }
            }
        }

        public RelayCommand applyCommand { get; set; }
        public RelayCommand togglePreviewCommand { get; set; }

        List<CRevProjectProductItem> m_targetProductSelection;
        Func<CRevOperationResult, bool> m_replaceFunc = null;
        Action<long> m_showElementAct = null;

        Predicate<CRevProjectItem> m_selectionFilter;

        /// <summary>
        /// Counts successful replace runs. It numbers the report tabs and their headers, starting
        /// at 1.
        /// </summary>
        int m_resultCount;

        /// <summary>
        /// Passes the current product selection to the three target trees when the range is
        /// AllSelectedInProject, and null otherwise. The source trees are never filtered here.
        /// </summary>
        public void applySelectionProductFilter()
        {
            bool sel = (replaceRange == (int)FrReplaceRange.AllSelectedInProject);

            if (projectTreeVent != null)
            {
                projectTreeVent.applyFiltering(sel ? targetProductSelection : null);
            }

            if (projectTreePipe != null)
            {
                projectTreePipe.applyFiltering(sel ? targetProductSelection : null);
            }

            if (projectTreeElec != null)
            {
                projectTreeElec.applyFiltering(sel ? targetProductSelection : null);
            }
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Picks the target from the first target tree that has a selection, in the order vent,
        /// pipe, elec. It picks the source from the project tree before the dataset tree. Both ref
        /// outputs are nulled first, so a false result always leaves them null.
        /// </summary>
        public bool getSelectedProducts(ref CRevProjectProductItem target, ref CRevProjectItem source)
        {
            TreeItemVM targetItem = null;
            TreeItemVM sourceItem = null;

            target = null;
            source = null;

            if (projectTreeVent != null && projectTreeVent.SelectedItem != null)
            {
                targetItem = projectTreeVent.SelectedItem;
            }
            else if (projectTreePipe != null && projectTreePipe.SelectedItem != null)
            {
                targetItem = projectTreePipe.SelectedItem;
            }
            else if (projectTreeElec != null && projectTreeElec.SelectedItem != null)
            {
                targetItem = projectTreeElec.SelectedItem;
            }

            if (projectSourceTree != null && projectSourceTree.SelectedItem != null)
            {
                sourceItem = projectSourceTree.SelectedItem;
            }
            else if (datasetSourceTree != null && datasetSourceTree.SelectedItem != null)
            {
                sourceItem = datasetSourceTree.SelectedItem;
            }

            if (targetItem == null || sourceItem == null)
            {
                GC.KeepAlive(this);
                return false;
            }

            // A selected source item that its tree view currently filters out is treated as no
            // selection.
            if (sourceItem.OwnerTree.ItemsView != null && sourceItem.OwnerTree.ItemsView.PassesFilter(sourceItem) == false)
            {
                GC.KeepAlive(this);
                return false;
            }

            target = ((CRevProjectProductBaseTreeItemVM)targetItem).modelItem as CRevProjectProductItem;
            source = ((CRevProjectProductBaseTreeItemVM)sourceItem).modelItem;

            if (target == null || source == null)
            {
                GC.KeepAlive(this);
                return false;
            }

            // Both sides must be products. Group or folder nodes never qualify.
            if (!source.isProduct || !target.isProduct)
            {
                GC.KeepAlive(this);
                return false;
            }

            CRevFRProjectProductItem ptarget = (CRevFRProjectProductItem)target;
            // A family target is accepted only when it is also a component.
            if (ptarget.isFamily && !ptarget.isComponent)
            {
                GC.KeepAlive(this);
                return false;
            }

            // The exact runtime type decides the branch. Dataset sources must be a size item or a
            // component, and every other source is checked as a project product.
            if (source.GetType() == typeof(CRevDatasetProductItem))
            {
                CRevDatasetProductItem spsource = (CRevDatasetProductItem)source;
                if (!spsource.isSizeItem && !spsource.isComponent)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }
            else
            {
                CRevFRProjectProductItem psource = (CRevFRProjectProductItem)source;
                // A family project source must be both a component and an Mc item. A source that
                // is not an Mc item may not go onto a family target.
                if (psource.isFamily && (psource.isComponent == false || psource.isMcItem == false))
                {
                    GC.KeepAlive(this);
                    return false;
                }

                if (psource.isMcItem == false && ptarget.isFamily)
                {
                    GC.KeepAlive(this);
                    return false;
                }
            }
            GC.KeepAlive(this);
            return true;
        }

        /// <summary>
        /// Opens the properties panel for the tree's selected model item. Senders that are not
        /// product trees, and empty selections, change nothing.
        /// </summary>
        void onProductProperties(object sender, EventArgs args)
        {
            CRevProjectProductBaseTreeItemVM item;
            CRevProjectProductBaseTreeVM tree = sender as CRevProjectProductBaseTreeVM;
            if (tree == null)
                return;

            item = tree.SelectedItem as CRevProjectProductBaseTreeItemVM;

            if (item != null)
            {
                prPropertiesTarget = item.modelItem;
                showPrProperties = true;
            }
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// The element is shown through the injected action first. Then the preview opens, which
        /// also flips the toggle text to "&gt;".
        /// </summary>
        void onElementShow(object o, EventArgs eArgs)
        {
            CRevReportVM item = (CRevReportVM)o;
            long eId = item.showElementId;
            m_showElementAct(eId);
            showPreview = true;
            return;
        }

        /// <summary>
        /// The project's products fill the three target trees (each shows its own discipline) and
        /// the project source tree.
        /// </summary>
        public override void createProjectTree(List<CRevProjectItem> products)
        {
            // Each tree gets its own item view model per product, while all four wrap the same
            // CRevProjectItem, so selection and expansion stay separate per tree.
            List<TreeItemVM> vent = new List<TreeItemVM>();
            List<TreeItemVM> pipe = new List<TreeItemVM>();
            List<TreeItemVM> elec = new List<TreeItemVM>();
            List<TreeItemVM> source = new List<TreeItemVM>();
            foreach (CRevProjectItem product in products)
            {
                vent.Add(new CRevFrProjectTreeItemVM(projectTreeVent, null, product.name, product));
                pipe.Add(new CRevFrProjectTreeItemVM(projectTreePipe, null, product.name, product));
                elec.Add(new CRevFrProjectTreeItemVM(projectTreeElec, null, product.name, product));
                source.Add(new CRevFrProjectSourceTreeItemVM(projectSourceTree, null, product.name, product));
            }
            projectTreeVent.Items = vent;
            projectTreePipe.Items = pipe;
            projectTreeElec.Items = elec;
            projectSourceTree.Items = source;
            // Re-applies the range filter so the newly built target items follow the current
            // replaceRange.
            applySelectionProductFilter();
        }

        /// <summary>
        /// Shows the product's name in the info panel (cleared for anything else).
        /// </summary>
        public override void setProductInfo(CRevProjectItem product)
        {
            // Nothing happens when the panel is not there.
            if (productInfoPanel == null)
                return;
            productInfoPanel.MainTopic = (product != null && product.isProduct) ? product.name : "";
        }

        /// <summary>
        /// Runs the replace through replaceFunc and shows its result in a new report tab (numbered
        /// by the run), which takes the place of the empty placeholder tab.
        /// </summary>
        void applyButtonCmdExecute(object dmy)
        {
            CRevOperationResult result = new CRevOperationResult();
            // A missing function or a false return leaves the counter and the tabs untouched.
            if (m_replaceFunc == null || m_replaceFunc(result) == false)
                return;

            m_resultCount++;
            ObservableCollection<CRevFrReportTabVM> tabs = (ObservableCollection<CRevFrReportTabVM>)reportTabs.SourceCollection;
            // The placeholder is removed only while it is the sole tab. Report tabs from later
            // runs accumulate.
            if (tabs.Count == 1 && tabs[0].Id == -1)
                tabs.Clear();

            CRevReportVM report = new CRevReportVM(result);
            report.showElementRequested += onElementShow;
            CRevFrReportTabVM tab = new CRevFrReportTabVM(m_resultCount.ToString());
            tab.Id = m_resultCount;
            tab.reportVM = report;
            tabs.Add(tab);
            // Makes the new tab current, so the newest report is shown.
            reportTabs.MoveCurrentTo(tab);
        }

        bool canApplyButtonCmdExecute(object dmy)
        {
            // Disabled until the window is in use, then enabled exactly when getSelectedProducts
            // finds a valid pair.
            if (!InUse)
                return false;

            CRevProjectProductItem target = null;
            CRevProjectItem source = null;
            if (getSelectedProducts(ref target, ref source))
                return true;

            return false;
        }

        /// <summary>
        /// Builds all six ordered pairs of the three distinct name parts; equal pairs would throw
        /// in the constructor. Each item's Id is the format's hash code, which setSelectedFormat
        /// compares with selectedFormat.
        /// </summary>
        ListCollectionView createFormatList()
        {
            List<SimpleItemVM<CRevFrProductNameFormat>> formats = null;
            CRevFrProductNameFormat format = null;
            Tuple<string, string> formatStrings = null;
            SimpleItemVM<CRevFrProductNameFormat> formatVM = null;

            formats = new List<SimpleItemVM<CRevFrProductNameFormat>>();

            format = null;
            formatStrings = null;
            formatVM = null;

            format = new CRevFrProductNameFormat(FrProductNamePart.Name, FrProductNamePart.UserCode);
            formatStrings = format.toStrings();
            formatVM = new SimpleItemVM<CRevFrProductNameFormat>(formatStrings.Item1, formatStrings.Item2, format.GetHashCode(), format);
            formats.Add(formatVM);

            format = new CRevFrProductNameFormat(FrProductNamePart.Name, FrProductNamePart.Manufacturer);
            formatStrings = format.toStrings();
            formatVM = new SimpleItemVM<CRevFrProductNameFormat>(formatStrings.Item1, formatStrings.Item2, format.GetHashCode(), format);
            formats.Add(formatVM);

            format = new CRevFrProductNameFormat(FrProductNamePart.UserCode, FrProductNamePart.Name);
            formatStrings = format.toStrings();
            formatVM = new SimpleItemVM<CRevFrProductNameFormat>(formatStrings.Item1, formatStrings.Item2, format.GetHashCode(), format);
            formats.Add(formatVM);

            format = new CRevFrProductNameFormat(FrProductNamePart.UserCode, FrProductNamePart.Manufacturer);
            formatStrings = format.toStrings();
            formatVM = new SimpleItemVM<CRevFrProductNameFormat>(formatStrings.Item1, formatStrings.Item2, format.GetHashCode(), format);
            formats.Add(formatVM);

            format = new CRevFrProductNameFormat(FrProductNamePart.Manufacturer, FrProductNamePart.Name);
            formatStrings = format.toStrings();
            formatVM = new SimpleItemVM<CRevFrProductNameFormat>(formatStrings.Item1, formatStrings.Item2, format.GetHashCode(), format);
            formats.Add(formatVM);

            format = new CRevFrProductNameFormat(FrProductNamePart.Manufacturer, FrProductNamePart.UserCode);
            formatStrings = format.toStrings();
            formatVM = new SimpleItemVM<CRevFrProductNameFormat>(formatStrings.Item1, formatStrings.Item2, format.GetHashCode(), format);
            formats.Add(formatVM);
            GC.KeepAlive(this);
            return new ListCollectionView(formats);
        }

        /// <summary>
        /// With selectedFormat at 0 the first list item is chosen. Otherwise the item with the
        /// matching Id is chosen, and with no match the selection stays as it was. Setting
        /// selectedFormatItem runs onFormatChanged.
        /// </summary>
        void setSelectedFormat()
        {
            IEnumerator ienum = null;
            try
            {
                SimpleItemVM format = null;
                ienum = ((IEnumerable)formats).GetEnumerator();
                while (ienum.MoveNext())
                {
                    format = (SimpleItemVM)ienum.Current;
                    if (selectedFormat == 0)
                    {
                        selectedFormatItem = format;
                        break;
                    }
                    if (format.Id == selectedFormat)
                    {
                        selectedFormatItem = format;
                        break;
                    }
                }
            }
            finally
            {
                IDisposable idisp = ienum as IDisposable;
                if (idisp != null)
                {
                    idisp.Dispose();
                }
            }
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Acts only for items that carry a CRevFrProductNameFormat. The format goes to
        /// Messenger.Default subscribers first, and then all five trees are refreshed.
        /// </summary>
        void onFormatChanged()
        {
            SimpleItemVM<CRevFrProductNameFormat> formatVM = null;
            formatVM = selectedFormatItem as SimpleItemVM<CRevFrProductNameFormat>;
            if (formatVM != null)
            {
                GenericMessage<CRevFrProductNameFormat> message = new GenericMessage<CRevFrProductNameFormat>(this, formatVM.Attachment);
                Messenger.Default.Send<GenericMessage<CRevFrProductNameFormat>>(message);

                projectTreeVent.RefreshAll();
                projectTreePipe.RefreshAll();
                projectTreeElec.RefreshAll();
                projectSourceTree.RefreshAll();
                datasetSourceTree.RefreshAll();
            }
            GC.KeepAlive(this);
            return;
        }
    }

    //---------------------------------------------------------------------------------------

    public class CRevFrProductNameFormat : ICloneable
    {
        /// <summary>
        /// Primary and secondary must differ. For example, (Name, Name) throws ArgumentException.
        /// </summary>
        public CRevFrProductNameFormat(FrProductNamePart primary, FrProductNamePart secondary)
        {
            m_primary = primary;
            m_secondary = secondary;

            if (m_primary == m_secondary)
                throw new ArgumentException("Identical values not allowed");
        }

        public override string ToString()
        {
            string str = string.Format("{0} + {1}", partTypeAsString(m_primary), partTypeAsString(m_secondary));
            GC.KeepAlive(this);
            return str;
        }

        public Tuple<string, string> toStrings()
        {
            Tuple<string, string> strs = Tuple.Create<string, string>(partTypeAsString(m_primary), partTypeAsString(m_secondary));
            GC.KeepAlive(this);
            return strs;
        }

        /// <summary>
        /// Equality compares hash codes only, and it calls GetHashCode on the other object whatever
        /// its type. So any two objects whose hash codes match compare equal.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
                return false;

            bool eq = (GetHashCode() == other.GetHashCode());

            GC.KeepAlive(this);
            return eq;
        }

        /// <summary>
        /// For primary p and secondary s the result is (p + s) * p, using the enum's integer
        /// values. Order matters because the result is multiplied by the primary only.
        /// </summary>
        public override int GetHashCode()
        {
            return ((int)m_primary + (int)m_secondary) * (int)m_primary;
        }

        public virtual object Clone()
        {
            return new CRevFrProductNameFormat(this.m_primary, this.m_secondary);
        }

        /// <summary>
        /// Returns the two given texts ordered by this format. For example, (Manufacturer, Name)
        /// with name "Duct", uc "U1" and manu "M1" gives ("M1", "Duct"). A part outside the three
        /// known values yields an empty string.
        /// </summary>
        public Tuple<string, string> textsByFormat(string name, string uc, string manu)
        {
            string primary = null;
            string secondary = null;

            primary = string.Empty;
            secondary = string.Empty;

            switch (m_primary)
            {
                case FrProductNamePart.Name:
                    primary = name;
                    break;
                case FrProductNamePart.UserCode:
                    primary = uc;
                    break;
                case FrProductNamePart.Manufacturer:
                    primary = manu;
                    break;
                default:
                    break;
            }

            switch (m_secondary)
            {
                case FrProductNamePart.Name:
                    secondary = name;
                    break;
                case FrProductNamePart.UserCode:
                    secondary = uc;
                    break;
                case FrProductNamePart.Manufacturer:
                    secondary = manu;
                    break;
                default:
                    break;
            }
            Tuple<string, string> output;
            Tuple<string, string> output2 = Tuple.Create(primary, secondary);
            GC.KeepAlive(this);
            output = output2;
            return output;
        }

        /// <summary>
        /// Returns the localized label for a part, with an English fallback. An unknown part gives
        /// an empty string.
        /// </summary>
        private static string partTypeAsString(FrProductNamePart pt)
        {
            switch (pt)
            {
                case FrProductNamePart.Name:
                    return CRevString.localStr(41114, "Family name / Type name");

                case FrProductNamePart.UserCode:
                    return CRevString.localStr(41102, "User code");

                case FrProductNamePart.Manufacturer:
                    return CRevString.localStr(41106, "Manufacturer");
            }
            return string.Empty;
        }

        /// <summary>
        /// Ordered pair that the constructor guarantees to be distinct. Nothing in this class
        /// changes it after construction.
        /// </summary>
        FrProductNamePart m_primary, m_secondary;
    }
}
