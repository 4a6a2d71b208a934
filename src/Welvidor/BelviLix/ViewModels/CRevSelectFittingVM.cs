/*
 * A general fitting-selection dialog. The constructor sets a localized title from the part type,
 * wires the OK and constraint-checkbox commands to the base class handlers, and decides which
 * options are visible. createFittingList lists every type in fittingTypes without any filtering.
 * The OK command is enabled only while the view model is in use and has at least one type.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;

using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;

using Welvidor.BelviLix;

namespace Welvidor.BelviLix.ViewModels {
    public class CRevSelectFittingVM : CRevSelectFittingBaseVM {
        /// <summary>
        /// Y- and N-branch part types given by numeric value. Each has its own title and sets
        /// disableYAndNbranch.
        /// </summary>
        private const PartType yBranchPartType = (PartType) 24;
        private const PartType nBranchPartType = (PartType) 28;

        public static string VmId;

        static CRevSelectFittingVM() {
            // Runs once per application domain, so VmId stays fixed while the process runs but
            // differs from one run to the next.
            Guid id = Guid.NewGuid();

            VmId = id.ToString();
        } // static CRevSelectFittingVM()


        public CRevSelectFittingVM(PartType partType, bool showProductLocked, bool showProductConstraint) {
            // A part type that none of these branches matches leaves windowTitle as it was.
            if (partType == PartType.Offset) {
                this.windowTitle = CRevString.localStr(71602, "Select S-part");
            }
            else if (partType == yBranchPartType) {
                this.windowTitle = CRevString.localStr(71604, "Select Y-branch");
            }
            else if (partType == nBranchPartType) {
                this.windowTitle = CRevString.localStr(71606, "Select N-branch");
            }
            else if (partType == PartType.Cross) {
                this.windowTitle = CRevString.localStr(71608, "Select X-branch");
            }
            else if (partType == PartType.Tee) {
                this.windowTitle = CRevString.localStr(71610, "Select T-branch");
            }
            else if (partType == PartType.Union) {
                this.windowTitle = CRevString.localStr(71612, "Select Union");
            }
            else if (partType == PartType.Elbow) {
                this.windowTitle = CRevString.localStr(71614, "Select Elbow");
            }
            else if (partType == PartType.Transition) {
                this.windowTitle = CRevString.localStr(71616, "Select Reducer");
            }
            else if (partType == PartType.Cap) {
                this.windowTitle = CRevString.localStr(71618, "Select Plug");
            }
            else if (partType == PartType.TapAdjustable || partType == PartType.TapPerpendicular) {
                // Both tap variants share one title.
                this.windowTitle = CRevString.localStr(71620, "Select Tap");
            }

            // OK runs the base okClicked and is gated by canOkClickedExecute.
            Action<object> stCmd = okClicked;
            Predicate<object> okBtn = canOkClickedExecute;

            this.okButtonClickedCmd = new RelayCommand(stCmd, okBtn);

            Action<object> ccc = constraintCheckBoxClicked;
            // Routes to the base handler, which swaps the type list and runs init again.
            this.constraintCheckBoxClickedCmd = new RelayCommand(ccc);

            this.isProductLockedVisible = showProductLocked;
            // The constraint narrows by elbow rules only, so it can be shown only for elbows;
            // every other part type hides it.
            if (partType == PartType.Elbow) {
                this.isProductConstraintVisible = showProductConstraint;
            }
            else {
                this.isProductConstraintVisible = false;
            }

            // Stops init from marking Y- and N-branch dialogs as piping, even when the curve is a
            // pipe.
            if (partType == yBranchPartType || partType == nBranchPartType) {
                this.disableYAndNbranch = true;
            }
        } // public CRevSelectFittingVM(PartType partType, bool showProductLocked, bool showProductConstraint)


        public virtual bool canOkClickedExecute(object dmy) {
            bool retb = false;

            // Returns false when the view model is not InUse or when no types are listed, since an
            // empty list leaves nothing to choose.
            if (!this.InUse) {
                retb = false;
            }
            else if (fittingTypes.Count > 0) {
                GC.KeepAlive(this);

                retb = true;
            }

            return retb;
        } // public virtual bool canOkClickedExecute(Object dmy)


        public override void createFittingList() {
            SimpleListVM imgList;

            List<SimpleItemVM> imageList = null;

            CRevFittingItemVM civ;

            civ = null;

            imgList = null;

            imageList = new List<SimpleItemVM>();
            // One item per type, in list order, with no shape or rule filter.
            foreach (MepElementType et in fittingTypes) {
                civ = new CRevFittingItemVM(et);
                imageList.Add(civ);
            }

            imgList = new SimpleListVM();
            // Item selection is routed to the base onFittingSelected, which records selectedType.
            imgList.ItemSelected += onFittingSelected;
            imgList.Items = imageList;

            this.fittingImageList = imgList;
        } // public override void createFittingList()
    } // public class CRevSelectFittingVM : CRevSelectFittingBaseVM
} // namespace Welvidor.BelviLix.ViewModels
