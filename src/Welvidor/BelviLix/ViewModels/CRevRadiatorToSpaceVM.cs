/*
 * Holds the state and logic behind a window that configures radiator products for a space. It
 * covers supply and return piping system types and systems, heating load and power, offsets,
 * valves, the attached coupling, worksets and a preview selector. Every bound property is stored
 * by name through the base WindowVM's PropertyValue and SetPropertyValue. fetchSystems reads
 * system types (through fetchSystemTypes) and piping systems from the document held by
 * m_productManager, preselects them from the static remembered systems or from the first
 * radiator's coil, and exposes them as filtered, sorted collection views. Selection and input
 * handlers update radiator items, connection data and the two preview delegates, and return early
 * while selfChange is set so the view model's own edits don't cascade. Command predicates check
 * InUse, the selection and whether items are enabled; Dispose unhooks the input fields and
 * disposes the preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using System.Windows.Data;
using System.ComponentModel;
using System.Windows;
using Autodesk.Revit.DB.Plumbing;
using System.Drawing;
using Welvidor.WPFAPI.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.RevitAPI.Element;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.GUI.Utility;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.Common.Data;


namespace Welvidor.BelviLix.ViewModels
{
    internal partial class CRevRadiatorToSpaceVM : Welvidor.WPFAPI.ViewModels.WindowVM, System.IDisposable
    {
        /// <summary>
        /// When true, the change handlers return at once; the restore and remove radiator commands
        /// set it while they toggle IsEnabled and rebuild the items, then clear it after their own
        /// Refresh.
        /// </summary>
        private bool selfChange;
        private System.Func<CRevRadiatorItemVM, bool> calculateRadiatorSize;
        /// <summary>
        /// Called with no arguments by onRadSelectionChanged after the radiator preview, so the
        /// space view follows the current selection.
        /// </summary>
        private System.Action updateSpacePreview;
        /// <summary>
        /// Takes a reset-zoom flag; connectionIndexChanged passes its own flag through, while
        /// onRadSelectionChanged always passes true.
        /// </summary>
        private System.Action<bool> updateRadiatorPreview;
        /// <summary>
        /// Gives the Revit document used to read system types, piping systems and worksets, and the
        /// active product whose variant initAttachedProduct inspects.
        /// </summary>
        private Welvidor.BelviLix.CRevProductManager m_productManager;
        /// <summary>
        /// fetchSystems reads only element 0 and only when no remembered systems exist; with an
        /// empty list both remembered type ids stay 0 and the first system type is chosen instead.
        /// </summary>
        private System.Collections.Generic.List<CRevRadiatorItemVM> m_radiatorItems;
        private Welvidor.BelviLix.Common.Data.ISpaceDesignData m_sdd;

        /// <summary>
        /// In every property below, the string key passed to PropertyValue and SetPropertyValue
        /// equals the property name, so a rename must change both. SelectedItems and SelectedCount
        /// of this view drive the selection handlers and most command predicates.
        /// </summary>
        public virtual Welvidor.BelviLix.GUI.Utility.CRevMultiSelListCollectionView<CRevRadiatorItemVM> productItems
        {
            get
            {
                Welvidor.BelviLix.GUI.Utility.CRevMultiSelListCollectionView<CRevRadiatorItemVM> result = base.PropertyValue<Welvidor.BelviLix.GUI.Utility.CRevMultiSelListCollectionView<CRevRadiatorItemVM>>("productItems");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.BelviLix.GUI.Utility.CRevMultiSelListCollectionView<CRevRadiatorItemVM>>("productItems", value);
            }
        }

        public virtual bool showExternalDialog
        {
            get
            {
                bool result = base.PropertyValue<bool>("showExternalDialog");
                return result;
            }
            set
            {
                base.SetPropertyValue<bool>("showExternalDialog", value);
            }
        }

        public virtual int externalDialogResult
        {
            get
            {
                int result = base.PropertyValue<int>("externalDialogResult");
                return result;
            }
            set
            {
                base.SetPropertyValue<int>("externalDialogResult", value);
            }
        }

        public virtual Welvidor.BelviLix.CRevExternalUIAction externalDialogAction
        {
            get
            {
                Welvidor.BelviLix.CRevExternalUIAction result = base.PropertyValue<Welvidor.BelviLix.CRevExternalUIAction>("externalDialogAction");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.BelviLix.CRevExternalUIAction>("externalDialogAction", value);
            }
        }

        /// <summary>
        /// Its CurrentSystem is the chosen supply system type: supplySystemFilter matches systems
        /// against its Id, and canOkCmdExecute compares its Temperature_C with the return type's.
        /// fetchSystems replaces its SystemTypeList.
        /// </summary>
        public virtual Welvidor.BelviLix.ViewModels.CRevSystemTypeVM supplySystemType
        {
            get
            {
                Welvidor.BelviLix.ViewModels.CRevSystemTypeVM result = base.PropertyValue<Welvidor.BelviLix.ViewModels.CRevSystemTypeVM>("supplySystemType");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.BelviLix.ViewModels.CRevSystemTypeVM>("supplySystemType", value);
            }
        }

        /// <summary>
        /// Return-side counterpart of supplySystemType, used by returnSystemFilter and by the
        /// temperature check in canOkCmdExecute.
        /// </summary>
        public virtual Welvidor.BelviLix.ViewModels.CRevSystemTypeVM returnSystemType
        {
            get
            {
                Welvidor.BelviLix.ViewModels.CRevSystemTypeVM result = base.PropertyValue<Welvidor.BelviLix.ViewModels.CRevSystemTypeVM>("returnSystemType");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.BelviLix.ViewModels.CRevSystemTypeVM>("returnSystemType", value);
            }
        }

        /// <summary>
        /// Built by fetchSystems over the same list instance as returnSystems, but filtered by
        /// supplySystemFilter and sorted by Text1 ascending. It is refiltered when the supply
        /// system type changes.
        /// </summary>
        public virtual System.Windows.Data.ListCollectionView supplySystems
        {
            get
            {
                System.Windows.Data.ListCollectionView result = base.PropertyValue<System.Windows.Data.ListCollectionView>("supplySystems");
                return result;
            }
            set
            {
                base.SetPropertyValue<System.Windows.Data.ListCollectionView>("supplySystems", value);
            }
        }

        /// <summary>
        /// fetchSystems sets this from the remembered system by name or from the first filtered
        /// entry; canOkCmdExecute requires it to be non-null.
        /// </summary>
        public virtual Welvidor.BelviLix.ViewModels.CRevSystemItemVM selectedSupplySystem
        {
            get
            {
                Welvidor.BelviLix.ViewModels.CRevSystemItemVM result = base.PropertyValue<Welvidor.BelviLix.ViewModels.CRevSystemItemVM>("selectedSupplySystem");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.BelviLix.ViewModels.CRevSystemItemVM>("selectedSupplySystem", value);
            }
        }

        /// <summary>
        /// Shares its item list with supplySystems; only returnSystemFilter and its own sort and
        /// current position differ.
        /// </summary>
        public virtual System.Windows.Data.ListCollectionView returnSystems
        {
            get
            {
                System.Windows.Data.ListCollectionView result = base.PropertyValue<System.Windows.Data.ListCollectionView>("returnSystems");
                return result;
            }
            set
            {
                base.SetPropertyValue<System.Windows.Data.ListCollectionView>("returnSystems", value);
            }
        }

        /// <summary>
        /// Restored by name or set to the first filtered return system; it must be non-null for the
        /// OK command to run.
        /// </summary>
        public virtual Welvidor.BelviLix.ViewModels.CRevSystemItemVM selectedReturnSystem
        {
            get
            {
                Welvidor.BelviLix.ViewModels.CRevSystemItemVM result = base.PropertyValue<Welvidor.BelviLix.ViewModels.CRevSystemItemVM>("selectedReturnSystem");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.BelviLix.ViewModels.CRevSystemItemVM>("selectedReturnSystem", value);
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<int> roomTemperature
        {
            get
            {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<int> result = base.PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("roomTemperature");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("roomTemperature", value);
            }
        }

        /// <summary>
        /// onDesignHeatingLoadChanged splits this Value across the enabled radiators in proportion
        /// to windowWidth, and uses it as the divisor of powerSumPercentage.
        /// </summary>
        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<int> designHeatingLoad
        {
            get
            {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<int> result = base.PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("designHeatingLoad");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("designHeatingLoad", value);
            }
        }

        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<int> powerSum
        {
            get
            {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<int> result = base.PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("powerSum");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("powerSum", value);
            }
        }

        /// <summary>
        /// Holds powerSum divided by designHeatingLoad times 100, rounded to one decimal, or 0 when
        /// either input is not positive; for example, 1980 over 1800 gives 110.0.
        /// </summary>
        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<double> powerSumPercentage
        {
            get
            {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<double> result = base.PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<double>>("powerSumPercentage");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<double>>("powerSumPercentage", value);
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<int> offsetLevel
        {
            get
            {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<int> result = base.PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("offsetLevel");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("offsetLevel", value);
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual Welvidor.WPFAPI.ViewModels.InputFieldVM<int> offsetWall
        {
            get
            {
                Welvidor.WPFAPI.ViewModels.InputFieldVM<int> result = base.PropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("offsetWall");
                return result;
            }
            set
            {
                base.SetPropertyValue<Welvidor.WPFAPI.ViewModels.InputFieldVM<int>>("offsetWall", value);
            }
        }

        /// <summary>
        /// Reset to false by initAttachedProduct before each lookup, and set to true only when a
        /// default attachment is found.
        /// </summary>
        public virtual bool hasAttachedCoupling
        {
            get
            {
                bool result = base.PropertyValue<bool>("hasAttachedCoupling");
                return result;
            }
            set
            {
                base.SetPropertyValue<bool>("hasAttachedCoupling", value);
            }
        }

        /// <summary>
        /// Filled together with couplingImage from the found attachment's product family; both are
        /// left untouched when no attachment is found.
        /// </summary>
        public virtual string couplingCode
        {
            get
            {
                string result = base.PropertyValue<string>("couplingCode");
                return result;
            }
            set
            {
                base.SetPropertyValue<string>("couplingCode", value);
            }
        }

        public virtual System.Drawing.Image couplingImage
        {
            get
            {
                System.Drawing.Image result = base.PropertyValue<System.Drawing.Image>("couplingImage");
                return result;
            }
            set
            {
                base.SetPropertyValue<System.Drawing.Image>("couplingImage", value);
            }
        }

        /// <summary>
        /// Cleared to an empty string, and the other valve code and both valve images to null, by
        /// removeValveCmdExecute.
        /// </summary>
        public virtual string supplyValveCode
        {
            get
            {
                string result = base.PropertyValue<string>("supplyValveCode");
                return result;
            }
            set
            {
                base.SetPropertyValue<string>("supplyValveCode", value);
            }
        }

        public virtual string returnValveCode
        {
            get
            {
                string result = base.PropertyValue<string>("returnValveCode");
                return result;
            }
            set
            {
                base.SetPropertyValue<string>("returnValveCode", value);
            }
        }

        public virtual System.Drawing.Image supplyValveImage
        {
            get
            {
                System.Drawing.Image result = base.PropertyValue<System.Drawing.Image>("supplyValveImage");
                return result;
            }
            set
            {
                base.SetPropertyValue<System.Drawing.Image>("supplyValveImage", value);
            }
        }

        public virtual System.Drawing.Image returnValveImage
        {
            get
            {
                System.Drawing.Image result = base.PropertyValue<System.Drawing.Image>("returnValveImage");
                return result;
            }
            set
            {
                base.SetPropertyValue<System.Drawing.Image>("returnValveImage", value);
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual bool filled2DSymbol
        {
            get
            {
                bool result = base.PropertyValue<bool>("filled2DSymbol");
                return result;
            }
            set
            {
                base.SetPropertyValue<bool>("filled2DSymbol", value);
            }
        }

        [Welvidor.WPFAPI.ViewModels.Utils.RestorableProperty]
        public virtual bool tagOnPlacement
        {
            get
            {
                bool result = base.PropertyValue<bool>("tagOnPlacement");
                return result;
            }
            set
            {
                base.SetPropertyValue<bool>("tagOnPlacement", value);
            }
        }

        /// <summary>
        /// Built by createWorksetList as a Text1-sorted view; it stays unset when the document
        /// reports no open user worksets.
        /// </summary>
        public virtual System.Windows.Data.ListCollectionView worksets
        {
            get
            {
                System.Windows.Data.ListCollectionView result = base.PropertyValue<System.Windows.Data.ListCollectionView>("worksets");
                return result;
            }
            set
            {
                base.SetPropertyValue<System.Windows.Data.ListCollectionView>("worksets", value);
            }
        }

        /// <summary>
        /// releaseResources disposes this object if its runtime type implements IDisposable, so
        /// this view model owns its lifetime.
        /// </summary>
        [Welvidor.WPFAPI.ViewModels.Utils.RestorablePropertyAttribute(IsNested = true)]
        public Welvidor.BelviLix.ViewModels.CRevViewSelectorVM previewVm { get; set; }

        /// <summary>
        /// Undoes the event hookups and frees the nested preview; it is called only from
        /// Dispose(true).
        /// </summary>
        private void releaseResources()
        {
            // Assumes all three input fields are set. Removing a handler that was never added has
            // no effect.
            this.roomTemperature.ValueChanged  -=new System.EventHandler(this.onPropertiesChanged);
            this.offsetLevel.ValueChanged  -=new System.EventHandler(this.onPropertiesChanged);
            this.offsetWall.ValueChanged  -=new System.EventHandler(this.onPropertiesChanged);
            if (this.previewVm != null)
            {
                // The as-cast makes disposal conditional: a preview object without IDisposable is
                // simply left alone.
                global::System.IDisposable previewDisposable = ((object)this.previewVm) as global::System.IDisposable;
                if (previewDisposable != null)
                {
                    previewDisposable.Dispose();
                }
            }
            global::System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Static, so the remembered systems outlive the window and are shared by every instance.
        /// fetchSystems prefers their SystemTypeId when preselecting types and their Name when
        /// preselecting systems, and uses them only when both are non-null.
        /// </summary>
        private static CRevSystemItemVM sm_previousSupplySystem = null;
        private static CRevSystemItemVM sm_previousReturnSystem = null;

        public Welvidor.WPFAPI.Utils.RelayCommand okCmd { get; set; }

        public Welvidor.WPFAPI.Utils.RelayCommand calculateSizesCmd { get; set; }

        public Welvidor.WPFAPI.Utils.RelayCommand radSelectionCmd { get; set; }

        public Welvidor.WPFAPI.Utils.RelayCommand selectValveCmd { get; set; }

        public Welvidor.WPFAPI.Utils.RelayCommand removeValveCmd { get; set; }

        public Welvidor.WPFAPI.Utils.RelayCommand addSupplySystemCmd { get; set; }

        public Welvidor.WPFAPI.Utils.RelayCommand addReturnSystemCmd { get; set; }

        public Welvidor.WPFAPI.Utils.RelayCommand restoreRadiatorCmd { get; set; }

        public Welvidor.WPFAPI.Utils.RelayCommand removeRadiatorCmd { get; set; }


        /// <summary>
        /// onRadSelectionChanged swaps this for the first selected item's own connection view model
        /// when the selection is valid; connectionIndexChanged copies its data to every enabled
        /// selected item.
        /// </summary>
        public CRevToolbarRadiatorConnLocVM radiatorConnVM
        {
            get
            {
                CRevToolbarRadiatorConnLocVM result = base.PropertyValue<CRevToolbarRadiatorConnLocVM>("radiatorConnVM");
                return result;
            }
            set
            {
                base.SetPropertyValue<CRevToolbarRadiatorConnLocVM>("radiatorConnVM", value);
            }
        }


        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool supplySystemFilter(object systemObj)
        {
            CRevSystemItemVM system = null;
            system = systemObj as CRevSystemItemVM;
            if ((null != system))
            {
                if ((null != this.supplySystemType.CurrentSystem))
                {
                    if ((system.SystemTypeId == this.supplySystemType.CurrentSystem.Id))
                    {
                        global::System.GC.KeepAlive(this);
                        return true;
                    }
                }
            }
            return false;
        }
        
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool returnSystemFilter(object systemObj)
        {
            CRevSystemItemVM system = null;
            system = systemObj as CRevSystemItemVM;
            if ((null != system))
            {
                if ((null != this.returnSystemType.CurrentSystem))
                {
                    if ((system.SystemTypeId == this.returnSystemType.CurrentSystem.Id))
                    {
                        global::System.GC.KeepAlive(this);
                        return true;
                    }
                }
            }
            return false;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool checkPowerSum(double val, ref string err)
        {
            if ((val < 100.0))
            {
                err = Welvidor.BelviLix.CRevString.localStr(64006, "The calculated power sum for the space is lower than the design heating load.");
                global::System.GC.KeepAlive(this);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds both system type lists and both piping system views, and chooses their current or
        /// selected entries. The remembered static systems come first; otherwise the first
        /// radiator's coil supplies the type ids; otherwise the first entry in each list is used.
        /// It needs m_productManager, both system type view models and m_radiatorItems to be set.
        /// </summary>
        private unsafe void fetchSystems()
        {
            CRevSystemItemVM systemVM;
            CRevSystem sys;
            long previousSupplySystemType;
            long previousReturnSystemType;
            global::System.Collections.Generic.List<CRevSystemItemVM> allSystems;
            CRevRadiator radiator;
            global::System.Collections.Generic.List<CRevSystem> sys_collection;
            global::System.Collections.Generic.List<CRevSystemItemVM> defaultSysTypeCollection;
            global::System.Collections.Generic.List<CRevSystemItemVM> defaultRetTypeCollection;
            global::Welvidor.BelviLix.Interfaces.IRevProductFamily ifc_current;
            CRevRadiatorItemVM firstItem1;
            // Zero means no preferred type, and it selects the MoveCurrentToFirst branches below.
            previousSupplySystemType = 0;
            previousReturnSystemType = 0;
            if ((0 != this.m_radiatorItems.Count))
            {
                // Remembered systems win only as a pair; if either is null, both type ids come
                // from the first radiator item instead.
                if ((null != sm_previousSupplySystem) && (null != sm_previousReturnSystem))
                {
                    previousSupplySystemType = sm_previousSupplySystem.SystemTypeId;
                    previousReturnSystemType = sm_previousReturnSystem.SystemTypeId;
                }
                else
                {
                    // Assumes the first item's model implements IRevProductFamily and that its
                    // active variant is a CRevRadiator, because radiator.coil is read without a
                    // null check.
                    firstItem1 = this.m_radiatorItems[0];
                    ifc_current = ((global::Welvidor.BelviLix.Interfaces.IRevProductFamily)(firstItem1.model));
                    radiator = ((object)ifc_current.sizeData.activeVariant) as global::Welvidor.BelviLix.CRevRadiator;
                    previousSupplySystemType = CoilNative.getSupplySystemTypeId(radiator.coil);
                    previousReturnSystemType = CoilNative.getReturnSystemTypeId(radiator.coil);
                }
            }
            // The supply list holds only SupplyHydronic piping system types and the return list
            // only ReturnHydronic ones, each turned into item view models with fluid data.
            defaultSysTypeCollection = this.fetchSystemTypes(this.m_productManager.document, Autodesk.Revit.DB.MEPSystemClassification.SupplyHydronic);
            defaultRetTypeCollection = this.fetchSystemTypes(this.m_productManager.document, Autodesk.Revit.DB.MEPSystemClassification.ReturnHydronic);
            this.supplySystemType.SystemTypeList = new System.Windows.Data.ListCollectionView((global::System.Collections.IList)defaultSysTypeCollection);
            this.returnSystemType.SystemTypeList = new System.Windows.Data.ListCollectionView((global::System.Collections.IList)defaultRetTypeCollection);
            if ((0 != previousSupplySystemType))
            {
                // The loop does not break, so if several entries carry the same Id the last one
                // becomes current. If none matches, no move is made and the view keeps its initial
                // current item.
                foreach (CRevSystemItemVM currentSysType in this.supplySystemType.SystemTypeList)
                {
                    if ((currentSysType.Id == previousSupplySystemType))
                    {
                        this.supplySystemType.SystemTypeList.MoveCurrentTo(currentSysType);
                    }
                }
            }
            else
            {
                this.supplySystemType.SystemTypeList.MoveCurrentToFirst();
            }
            if ((0 != previousReturnSystemType))
            {
                foreach (CRevSystemItemVM currentSysType in this.returnSystemType.SystemTypeList)
                {
                    if ((currentSysType.Id == previousReturnSystemType))
                    {
                        this.returnSystemType.SystemTypeList.MoveCurrentTo(currentSysType);
                    }
                }
            }
            else
            {
                this.returnSystemType.SystemTypeList.MoveCurrentToFirst();
            }
            // A single list backs both supplySystems and returnSystems; each view applies its own
            // filter, sort and current position over it.
            allSystems = new global::System.Collections.Generic.List<CRevSystemItemVM>();
            sys_collection = CRevSystem.pipingSystems(this.m_productManager.document);
            global::System.Collections.Generic.List<CRevSystem>.Enumerator enumerator3 = sys_collection.GetEnumerator();
            while (enumerator3.MoveNext())
            {
                sys = enumerator3.Current;
                // Each piping system becomes an item carrying its type's element id and
                // SystemTypeQpd, which the filters and onSystemTypeChanged compare against.
                systemVM = new CRevSystemItemVM(sys.name, sys.code, sys.Id64);
                systemVM.SystemTypeId = Welvidor.RevitAPI.Element.ElemId.GetValue(sys.mepSystemType.Id);
                systemVM.SystemTypeQpd = sys.systemTypeQpd;
                allSystems.Add(systemVM);
                // Restoration matches by Name rather than by id, so a system that kept its name is
                // found again; if several share that name, the last one wins.
                if ((null != sm_previousSupplySystem) && sm_previousSupplySystem.Name.Equals(systemVM.Name))
                {
                    this.selectedSupplySystem = systemVM;
                }
                if ((null != sm_previousReturnSystem) && sm_previousReturnSystem.Name.Equals(systemVM.Name))
                {
                    this.selectedReturnSystem = systemVM;
                }
            }
            // Count below includes only the systems that pass the filter. If none matches the
            // current supply type, selectedSupplySystem keeps whatever the name match set, which
            // may be null.
            this.supplySystems = new System.Windows.Data.ListCollectionView((global::System.Collections.IList)allSystems);
            this.supplySystems.Filter = new global::System.Predicate<object>(this.supplySystemFilter);
            System.ComponentModel.SortDescription sd1 = new System.ComponentModel.SortDescription("Text1", global::System.ComponentModel.ListSortDirection.Ascending);
            this.supplySystems.SortDescriptions.Add(sd1);
            this.supplySystems.Refresh();
            if ((0 != this.supplySystems.Count))
            {
                if ((null == this.selectedSupplySystem))
                {
                    // Item 0 is the first matching system in ascending Text1 order, because the
                    // sort has already been applied.
                    this.selectedSupplySystem = this.supplySystems.GetItemAt(0) as CRevSystemItemVM;
                }
            }
            // Same steps as the supply view, using returnSystemFilter, so the return selection
            // falls back on its own first match.
            this.returnSystems = new System.Windows.Data.ListCollectionView((global::System.Collections.IList)allSystems);
            this.returnSystems.Filter = new global::System.Predicate<object>(this.returnSystemFilter);
            sd1 = new System.ComponentModel.SortDescription("Text1", global::System.ComponentModel.ListSortDirection.Ascending);
            this.returnSystems.SortDescriptions.Add(sd1);
            this.returnSystems.Refresh();
            if ((0 != this.returnSystems.Count))
            {
                if ((null == this.selectedReturnSystem))
                {
                    this.selectedReturnSystem = this.returnSystems.GetItemAt(0) as CRevSystemItemVM;
                }
            }
            global::System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Returns one item per piping system type of the given classification, in the order
        /// ElementIter yields them. Each item carries the name, the temperature in °C as a float,
        /// the element id, the specific heat rounded to three decimals, the density in kg/m³, the
        /// classification name and its SystemTypeQpd.
        /// </summary>
        private global::System.Collections.Generic.List<CRevSystemItemVM> fetchSystemTypes(global::Autodesk.Revit.DB.Document doc, global::Autodesk.Revit.DB.MEPSystemClassification systemClassification)
        {
            global::Autodesk.Revit.DB.Plumbing.PipingSystemType pipingsystemtype;
            CRevSystemItemVM systemTypeVM;
            global::Autodesk.Revit.DB.Plumbing.FluidTemperature temperature;
            global::Autodesk.Revit.DB.Plumbing.FluidType fluidType;
            global::System.Collections.Generic.List<CRevSystemItemVM> rsi;
            double temCelsius;
            global::System.Collections.Generic.List<Autodesk.Revit.DB.Plumbing.PipingSystemType> sysTypes = null;
            double specific_heat;
            double density;
            sysTypes = global::Welvidor.RevitAPI.Element.ElementIter.PipingSystemTypes(doc, systemClassification);
            rsi = new global::System.Collections.Generic.List<CRevSystemItemVM>();
            global::System.Collections.Generic.List<Autodesk.Revit.DB.Plumbing.PipingSystemType>.Enumerator enumerator1 = sysTypes.GetEnumerator();
            while (enumerator1.MoveNext())
            {
                pipingsystemtype = enumerator1.Current;
                // Reads the fluid type element referenced by the system type, then the temperature
                // entry that matches the system type's fluid temperature; this entry supplies both
                // temperature and density.
                fluidType = ((Autodesk.Revit.DB.Plumbing.FluidType)(pipingsystemtype.Document.GetElement(pipingsystemtype.FluidType)));
                temperature = fluidType.GetTemperature(pipingsystemtype.FluidTemperature);
                // Revit stores temperature internally in kelvin, so an internal value of 353.15
                // converts to 80 °C. The heat capacity lookup below takes this Celsius value.
                temCelsius = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(temperature.Temperature, global::Autodesk.Revit.DB.UnitTypeId.Celsius);
                density = Autodesk.Revit.DB.UnitUtils.ConvertFromInternalUnits(temperature.Density, global::Autodesk.Revit.DB.UnitTypeId.KilogramsPerCubicMeter);
                specific_heat = Welvidor.BelviLix.CRevUtil.readFluidHeatCapacity_kJ_kgK(fluidType, temCelsius);
                systemTypeVM = new CRevSystemItemVM(pipingsystemtype.Name, ((float)(temCelsius)), global::Welvidor.RevitAPI.Element.ElemId.GetValue(pipingsystemtype.Id));
                // Rounded before narrowing to float; for example, 4.18555 kJ/(kg·K) becomes 4.186.
                systemTypeVM.SpecificHeat_kJ_kgK = (float)(global::System.Math.Round(specific_heat, 3));
                systemTypeVM.FluidDensity_kg_m3 = ((float)(density));
                systemTypeVM.Classification = ((global::Autodesk.Revit.DB.MEPSystemClassification)(pipingsystemtype.SystemClassification)).ToString();
                // Derived from the classification alone, so every type of one classification gets
                // the same value; onSystemTypeChanged branches on it.
                systemTypeVM.SystemTypeQpd = global::Welvidor.BelviLix.CRevSystem.systemTypeQpdOfClassification(pipingsystemtype.SystemClassification);
                rsi.Add(systemTypeVM);
            }
            global::System.GC.KeepAlive(this);
            return rsi;
        }

        /// <summary>
        /// Looks up the default attachment for the active product's current variant and exposes its
        /// code and preview image. The flag is cleared first so that a result left from an earlier
        /// call cannot remain true.
        /// </summary>
        private void initAttachedProduct()
        {
            global::Welvidor.BelviLix.CRevAttachedProduct coupling;
            global::Welvidor.BelviLix.CRevRadiator radiator = null;
            coupling = null;
            this.hasAttachedCoupling = false;
            radiator = ((object)this.m_productManager.activeSource.activeProduct.sizeData.activeVariant) as global::Welvidor.BelviLix.CRevRadiator;
            // The as-cast above yields null when the active variant is not a CRevRadiator, and
            // that null is passed on to the lookup unchanged.
            coupling = Welvidor.BelviLix.Interop.Utils.CRevProductUtils.findDefaultAttahment(this.m_productManager.document, radiator, 0);
            if ((coupling != null))
            {
                this.hasAttachedCoupling = true;
                this.couplingCode = coupling.productFamily.code;
                this.couplingImage = coupling.productFamily.previewImage;
            }
            global::System.GC.KeepAlive(this);
        }


        /// <summary>
        /// Fills the workset list from the document's open user worksets and makes the owner
        /// workset current when it is among them. If the document call returns false, the method
        /// returns early and the previous worksets value stays.
        /// </summary>
        private void createWorksetList()
        {
            SimpleItemVM wsVM;
            System.Collections.Generic.List<SimpleItemVM> wsList;
            WorksetId owner;
            string title;
            System.Collections.Generic.List<Workset> worksets = null;
            global::Welvidor.BelviLix.CRevDocument document = null;
            Welvidor.WPFAPI.ViewModels.SimpleItemVM previousWorkset = null;
            document = Welvidor.BelviLix.CRevDocument.get(this.m_productManager.document);
            worksets = new System.Collections.Generic.List<Workset>();
            owner = null;
            if ((true != document.getOpenUserWorksets(ref worksets, ref owner)))
            {
                global::System.GC.KeepAlive(this);
                return;
            }
            wsList = new System.Collections.Generic.List<SimpleItemVM>();
            wsVM = null;
            Autodesk.Revit.DB.Workset workset;
            global::System.Collections.Generic.List<Workset>.Enumerator enumerator0 = worksets.GetEnumerator();
            while (enumerator0.MoveNext())
            {
                workset = enumerator0.Current;
                // A workset with no owner shows only its name; otherwise the owner is appended in
                // parentheses, as in "Heating (owner)".
                if (string.IsNullOrEmpty(workset.Owner))
                {
                    title = workset.Name;
                }
                else
                {
                    title = string.Format("{0} ({1})", workset.Name, workset.Owner);
                }
                // The item keeps the workset's integer id as a long; the same integer comparison
                // picks out the workset that getOpenUserWorksets reported as the owner.
                wsVM = new SimpleItemVM(title, ((long)(workset.Id.IntegerValue)));
                if ((null != owner) && (owner.IntegerValue == workset.Id.IntegerValue))
                {
                    previousWorkset = wsVM;
                }
                wsList.Add(wsVM);
            }
            this.worksets = new System.Windows.Data.ListCollectionView((global::System.Collections.IList)wsList);
            // The sort is applied before the current item is chosen, so MoveCurrentToFirst picks
            // the alphabetically first title; on an empty list no current item is set.
            System.ComponentModel.SortDescription sd1 = new System.ComponentModel.SortDescription("Text1", global::System.ComponentModel.ListSortDirection.Ascending);
            this.worksets.SortDescriptions.Add(sd1);
            if ((null == previousWorkset))
            {
                this.worksets.MoveCurrentToFirst();
            }
            else
            {
                this.worksets.MoveCurrentTo(previousWorkset);
            }
            global::System.GC.KeepAlive(this);
        }

        /// <summary>
        /// Refreshes the radiator preview, then pushes the shared editor's connection data to every
        /// enabled selected radiator. Disabled selected items keep their own data.
        /// </summary>
        private void connectionIndexChanged([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool resetZoom)
        {
            global::System.Collections.Generic.IEnumerator<CRevRadiatorItemVM> iter1;
            CRevRadiatorItemVM item1;
            iter1 = null;
            item1 = null;
            this.updateRadiatorPreview.Invoke(resetZoom);
            // The enumerator is disposed in finally so that an exception thrown while copying
            // still releases it.
            iter1 = this.productItems.SelectedItems.GetEnumerator();
            try
            {
                while (iter1.MoveNext())
                {
                    item1 = iter1.Current;
                    if (item1.IsEnabled)
                    {
                        item1.radiatorConnVM.copyConnectionData(this.radiatorConnVM);
                    }
                }
            }
            finally
            {
                if ((null != iter1))
                {
                    iter1.Dispose();
                }
            }
            global::System.GC.KeepAlive(this);
            return;
        }
        /// <summary>
        /// Decides whether the connection editor can act on the current selection, then refreshes
        /// both previews. A selection is valid when it is non-empty, every item is enabled and all
        /// items share one productId. A single enabled item is valid; a single disabled one is not.
        /// </summary>
        private void onRadSelectionChanged(object sender, System.EventArgs e)
        {
            bool validSelection;
            CRevRadiatorItemVM firstItem2;
            if ((!this.InUse))
            {
                return;
            }
            if (this.selfChange)
            {
                return;
            }
            validSelection = (true);
            // Covers the empty selection and the single disabled item; a single enabled item skips
            // both branches and stays valid.
            if ((0 == this.productItems.SelectedCount) || ((this.productItems.SelectedCount == 1) && (false == this.productItems.SelectedItems[0].IsEnabled)))
            {
                validSelection = (false);
            }
            else if (1 < this.productItems.SelectedCount)
            {
                // Compares every pair of selected items, so the work grows with the square of the
                // count. For example, two enabled items with productId A pass, while adding an
                // item with productId B makes the selection invalid. The inner break leaves only
                // the inner loop, but validSelection cannot become true again.
                foreach (CRevRadiatorItemVM item1 in this.productItems.SelectedItems)
                {
                    if ((false == item1.IsEnabled))
                    {
                        validSelection = (false);
                        break;
                    }
                    foreach (CRevRadiatorItemVM item2 in this.productItems.SelectedItems)
                    {
                        if ((false == item1.productId.Equals(item2.productId)))
                        {
                            validSelection = (false);
                            break;
                        }
                    }
                }
            }
            // On an invalid selection the editor keeps its current data. On a valid one, the first
            // selected item's own connection view model becomes the editor, so later edits and
            // connectionIndexChanged start from that item.
            if ((false == validSelection))
            {
                this.radiatorConnVM.isEnabled = (false);
            }
            else
            {
                this.radiatorConnVM.isEnabled = (true);
                firstItem2 = this.productItems.SelectedItems[0];
                this.radiatorConnVM = firstItem2.radiatorConnVM;
            }
            // Both previews are refreshed whether or not the selection was valid, and the radiator
            // preview always resets its zoom here.
            this.updateRadiatorPreview.Invoke((true));
            this.updateSpacePreview.Invoke();
            global::System.GC.KeepAlive(this);
            return;
        }
        /// <summary>
        /// Pairs with onCurrentProductChanging: the old selection's size selectors are unhooked
        /// there, and the new selection's are hooked here. Both use the same method group, so the
        /// removal matches the addition.
        /// </summary>
        private void onCurrentProductChanged(object sender, System.EventArgs e)
        {
            global::System.Collections.Generic.IEnumerator<CRevRadiatorItemVM> iter1;
            CRevRadiatorItemVM item1;
            iter1 = null;
            item1 = null;
            if ((!this.InUse))
            {
                return;
            }
            if (this.selfChange)
            {
                return;
            }
            iter1 = this.productItems.SelectedItems.GetEnumerator();
            try
            {
                while (iter1.MoveNext())
                {
                    item1 = iter1.Current;
                    if ((item1.sizeSelVm != null))
                    {
                        // Items without a size selector are skipped; each subscribed selector
                        // triggers a full Refresh through onDimensionSelectionChanged.
                        item1.sizeSelVm.DimensionSelected  +=new  System.Action<string, string>(this.onDimensionSelectionChanged);
                    }
                }
            }
            finally
            {
                if ((null != iter1))
                {
                    iter1.Dispose();
                }
            }
            global::System.GC.KeepAlive(this);
            return;
        }
        /// <summary>
        /// Runs before the current product changes and detaches onDimensionSelectionChanged from
        /// every selected item's size selector, so items that leave the selection stop triggering
        /// refreshes.
        /// </summary>
        private void onCurrentProductChanging(object sender, System.ComponentModel.CurrentChangingEventArgs e)
        {
            global::System.Collections.Generic.IEnumerator<CRevRadiatorItemVM> iter1;
            CRevRadiatorItemVM item2;
            iter1 = null;
            item2 = null;
            if ((!this.InUse))
            {
                return;
            }
            if (this.selfChange)
            {
                return;
            }
            iter1 = this.productItems.SelectedItems.GetEnumerator();
            try
            {
                while (iter1.MoveNext())
                {
                    item2 = iter1.Current;
                    if ((item2.sizeSelVm != null))
                    {
                        item2.sizeSelVm.DimensionSelected  -=new  System.Action<string, string>(this.onDimensionSelectionChanged);
                    }
                }
            }
            finally
            {
                if ((null != iter1))
                {
                    iter1.Dispose();
                }
            }
            global::System.GC.KeepAlive(this);
            return;
        }
        /// <summary>
        /// The width and height arguments are not read; any dimension pick simply refreshes the
        /// whole view model unless selfChange is set.
        /// </summary>
        private void onDimensionSelectionChanged(string w, string h)
        {
            if (this.selfChange)
            {
                return;
            }
            this.Refresh();
            return;
        }
        /// <summary>
        /// Spreads the design heating load over the enabled radiators in proportion to windowWidth,
        /// writes each share into the item's required power, and recomputes the power percentage.
        /// For example, widths 600 and 1200 with a load of 1800 give 600 and 1200.
        /// </summary>
        private void onDesignHeatingLoadChanged(object sender, System.EventArgs e)
        {
            int totWidth;
            double heatPower;
            if (this.selfChange)
            {
                return;
            }
            // Only enabled items count toward the total width and receive a share; disabled items
            // keep their previous required power.
            totWidth = 0;
            foreach (CRevRadiatorItemVM item3 in (global::System.Collections.IEnumerable)this.productItems)
            {
                if (item3.IsEnabled)
                {
                    totWidth = (totWidth + item3.windowWidth);
                }
            }
            foreach (CRevRadiatorItemVM item3 in (global::System.Collections.IEnumerable)this.productItems)
            {
                if (item3.IsEnabled)
                {
                    heatPower = 0.0;
                    // When all enabled widths sum to 0, each enabled item gets 0 instead of
                    // dividing by zero.
                    if ((0 < totWidth))
                    {
                        heatPower = ((((double)(item3.windowWidth)) / ((double)(totWidth))) * this.designHeatingLoad.Value);
                    }
                    item3.heatingCoil.requiredPower.SetValueInternal(heatPower);
                }
            }
            // The percentage is computed only when both sums are positive; for example, a power
            // sum of 1980 against a load of 1800 gives 110.0. Otherwise it is set to 0.
            if ((0 < this.powerSum.Value) && (0 < this.designHeatingLoad.Value))
            {
                this.powerSumPercentage.Value = global::System.Math.Round((((((double)(this.powerSum.Value)) / ((double)(this.designHeatingLoad.Value))) * 100.0)), 1);
            }
            else
            {
                this.powerSumPercentage.SetValueInternal(0.0);
            }
            global::System.GC.KeepAlive(this);
            return;
        }
        /// <summary>
        /// Handler for the room temperature and offset input fields; it refreshes the whole view
        /// model unless selfChange is set.
        /// </summary>
        private void onPropertiesChanged(object sender, System.EventArgs e)
        {
            if (this.selfChange)
            {
                return;
            }
            this.Refresh();
            return;
        }
        /// <summary>
        /// Refilters and rewinds one of the system views after a system type changes, then
        /// refreshes. The sender must be a CRevSystemTypeVM whose CurrentSystem is set.
        /// </summary>
        private void onSystemTypeChanged(object sender, System.EventArgs e)
        {
            CRevSystemTypeVM svm1 = null;
            if (this.selfChange)
            {
                return;
            }
            svm1 = (sender as CRevSystemTypeVM);
            if ((null == svm1))
            {
                return;
            }
            // A SystemTypeQpd of 11 refilters the supply systems view; any other value refilters
            // the return view. MoveCurrentToFirst moves only the view's current item and does not
            // assign selectedSupplySystem or selectedReturnSystem.
            if ((11 == svm1.CurrentSystem.SystemTypeQpd))
            {
                this.supplySystems.Refresh();
                this.supplySystems.MoveCurrentToFirst();
            }
            else
            {
                this.returnSystems.Refresh();
                this.returnSystems.MoveCurrentToFirst();
            }
            this.Refresh();
            return;
        }
        /// <summary>
        /// OK requires both system types and both systems to be chosen, a supply temperature not
        /// below the return temperature, and at least one enabled radiator. For example, 70 °C
        /// supply and 50 °C return pass, equal temperatures pass, and 50 °C supply with 70 °C
        /// return fails.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool canOkCmdExecute(object param)
        {
            bool hasEnabledItem;
            if ((!this.InUse))
            {
                return false;
            }
            if ((null == this.supplySystemType.CurrentSystem) || (null == this.returnSystemType.CurrentSystem))
            {
                return false;
            }
            if ((((double)(this.supplySystemType.CurrentSystem.Temperature_C)) < ((double)(this.returnSystemType.CurrentSystem.Temperature_C))))
            {
                global::System.GC.KeepAlive(this);
                return false;
            }
            if (((null == this.selectedSupplySystem) || (null == this.selectedReturnSystem)))
            {
                return false;
            }
            hasEnabledItem = false;
            foreach (CRevRadiatorItemVM item4 in (global::System.Collections.IEnumerable)this.productItems)
            {
                if (item4.IsEnabled)
                {
                    hasEnabledItem = (true);
                    break;
                }
            }
            if ((false == hasEnabledItem))
            {
                global::System.GC.KeepAlive(this);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks the whole item list, not the selection, so sizing stays available while at least
        /// one radiator anywhere is enabled.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool canCalculateSizesCmdExecute(object param)
        {
            bool hasEnabledItem;
            if ((!this.InUse))
            {
                return false;
            }
            hasEnabledItem = false;
            foreach (CRevRadiatorItemVM item3 in (global::System.Collections.IEnumerable)this.productItems)
            {
                if (item3.IsEnabled)
                {
                    hasEnabledItem = (true);
                    break;
                }
            }
            if ((false == hasEnabledItem))
            {
                global::System.GC.KeepAlive(this);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Allowed only for exactly one selected item, and only when that item is enabled.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool canRadSelectionCmdExecute(object param)
        {
            CRevRadiatorItemVM firstItem3 = default(CRevRadiatorItemVM);
            if ((!this.InUse))
            {
                return false;
            }
            if ((1 != this.productItems.SelectedCount))
            {
                global::System.GC.KeepAlive(this);
                return false;
            }
            firstItem3 = this.productItems.SelectedItems[0];
            if ((false == firstItem3.IsEnabled))
            {
                global::System.GC.KeepAlive(this);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Clears both valve codes and both valve images together, so the supply and return valve
        /// choices are always removed as a pair.
        /// </summary>
        private void removeValveCmdExecute(object param)
        {
            this.supplyValveCode = String.Empty;
            this.returnValveCode = String.Empty;
            this.supplyValveImage = null;
            this.returnValveImage = null;
        }


        /// <summary>
        /// Re-enables every selected radiator, rebuilds the items and refreshes. selfChange is held
        /// true throughout so the handlers ignore the changes made here.
        /// </summary>
        private void restoreRadiatorCmdExecute(object param)
        {
            global::System.Collections.Generic.IEnumerator<CRevRadiatorItemVM> iter1;
            CRevRadiatorItemVM item3;
            this.selfChange = (true);
            iter1 = this.productItems.SelectedItems.GetEnumerator();
            try
            {
                while (iter1.MoveNext())
                {
                    item3 = iter1.Current;
                    item3.IsEnabled = (true);
                }
            }
            finally
            {
                if ((null != iter1))
                {
                    iter1.Dispose();
                }
            }
            // initRadiatorItems runs after the IsEnabled flags change, so the rebuilt items
            // reflect the new enabled state before Refresh.
            this.initRadiatorItems();
            this.Refresh();
            this.selfChange = (false);
            return;
        }
        /// <summary>
        /// True when at least one selected item is disabled; an empty selection gives false. The
        /// loop scans the whole selection without breaking.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool canRestoreRadiatorCmdExecute(object param)
        {
            bool foundDisabled;
            global::System.Collections.Generic.IEnumerator<CRevRadiatorItemVM> iter1;
            CRevRadiatorItemVM item3;
            if ((!this.InUse))
            {
                return false;
            }
            foundDisabled = (false);
            iter1 = this.productItems.SelectedItems.GetEnumerator();
            try
            {
                while (iter1.MoveNext())
                {
                    item3 = iter1.Current;
                    if ((false == item3.IsEnabled))
                    {
                        foundDisabled = (true);
                    }
                }
            }
            finally
            {
                if ((null != iter1))
                {
                    iter1.Dispose();
                }
            }
            global::System.GC.KeepAlive(this);
            return foundDisabled;
        }
        /// <summary>
        /// Marks the selected radiators disabled rather than deleting them, so
        /// restoreRadiatorCmdExecute can enable them again. It rebuilds and refreshes under
        /// selfChange just like the restore command.
        /// </summary>
        private void removeRadiatorCmdExecute(object param)
        {
            global::System.Collections.Generic.IEnumerator<CRevRadiatorItemVM> iter1;
            CRevRadiatorItemVM item2;
            this.selfChange = (true);
            iter1 = this.productItems.SelectedItems.GetEnumerator();
            try
            {
                while (iter1.MoveNext())
                {
                    item2 = iter1.Current;
                    item2.IsEnabled = (false);
                }
            }
            finally
            {
                if ((null != iter1))
                {
                    iter1.Dispose();
                }
            }
            this.initRadiatorItems();
            this.Refresh();
            this.selfChange = (false);
            return;
        }
        /// <summary>
        /// True when at least one selected item is enabled, so removal is offered only if it would
        /// change something.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool canRemoveRadiatorCmdExecute(object param)
        {
            bool foundEnabled;
            global::System.Collections.Generic.IEnumerator<CRevRadiatorItemVM> iter1;
            CRevRadiatorItemVM item1;
            foundEnabled = (false);
            iter1 = null;
            item1 = null;
            if ((!this.InUse))
            {
                return false;
            }
            iter1 = this.productItems.SelectedItems.GetEnumerator();
            try
            {
                while (iter1.MoveNext())
                {
                    item1 = iter1.Current;
                    if (item1.IsEnabled)
                    {
                        foundEnabled = (true);
                    }
                }
            }
            finally
            {
                if ((null != iter1))
                {
                    iter1.Dispose();
                }
            }
            global::System.GC.KeepAlive(this);
            return foundEnabled;
        }


        /// <summary>
        /// Runs the disposing path and then suppresses finalization; the sealed override stops
        /// derived classes from replacing this sequence, leaving Dispose(bool) as their extension
        /// point.
        /// </summary>
        public sealed override void Dispose()
        {
            this.Dispose((true));
            global::System.GC.SuppressFinalize(this);
            global::System.GC.KeepAlive(this);
        }
        /// <summary>
        /// Only the disposing path does any work: it unhooks the input field handlers and disposes
        /// the preview. A call with false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.releaseResources();
            }
        }
    }
}
