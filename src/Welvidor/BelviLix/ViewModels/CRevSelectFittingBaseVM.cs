/*
 * Shared state and behaviour for fitting-selection dialogs: the candidate fitting types, the image
 * list shown for them and the chosen type id. Subclasses supply createFittingList, which turns
 * fittingTypes into fittingImageList. init calls it and then selects the first entry, so
 * fittingTypes must be filled before init runs, either directly or through init(types). The
 * constraint checkbox handler swaps fittingTypes between the elbow types from the curve type's
 * routing preferences and the full list saved in allFittingTypes, then calls init to rebuild. Both
 * selection changes and the OK command write selectedType.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

using Welvidor.RevitAPI.Element;

using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;

using Welvidor.BelviLix;

namespace Welvidor.BelviLix.ViewModels {
    public abstract class CRevSelectFittingBaseVM : WindowVM {
        /// <summary>
        /// Backing fields for the two commands, which derived constructors assign.
        /// </summary>
        private RelayCommand bhcm;
        private RelayCommand bhcn;

        public CRevSelectFittingBaseVM() {
            // Starts with both type lists empty and with the product lock and the constraint
            // switched on but hidden; a derived constructor decides which of them are shown.
            showParameters = false;
            fittingTypes = new List<MepElementType>();
            allFittingTypes = new List<MepElementType>();
            this.isProductLockedVisible = false;
            this.isProductLocked = true;
            this.isProductConstraintVisible = false;
            this.isProductConstraint = true;
            this.isPiping = false;
            this.disableYAndNbranch = false;
        }

        public RelayCommand okButtonClickedCmd {
            get { return bhcm; }

            set { bhcm = value; }
        }

        public RelayCommand constraintCheckBoxClickedCmd {
            get { return bhcn; }

            set { bhcn = value; }
        }

        public virtual string windowTitle {
            get { return PropertyValue<string>("windowTitle"); }
            set { SetPropertyValue<string>("windowTitle", value); }
        }

        public virtual List<MepElementType> fittingTypes {
            get { return PropertyValue<List<MepElementType>>("fittingTypes"); }
            set { SetPropertyValue<List<MepElementType>>("fittingTypes", value); }
        }

        /// <summary>
        /// Full, unfiltered type list, saved by the first constrained pass. It stays empty until
        /// then, and the restore branch checks for that.
        /// </summary>
        public virtual List<MepElementType> allFittingTypes {
            get { return PropertyValue<List<MepElementType>>("allFittingTypes"); }
            set { SetPropertyValue<List<MepElementType>>("allFittingTypes", value); }
        }

        /// <summary>
        /// Result of the dialog, built from the chosen item's Id.
        /// </summary>
        public virtual ElementId selectedType {
            get { return PropertyValue<ElementId>("selectedType"); }
            set { SetPropertyValue<ElementId>("selectedType", value); }
        }

        public virtual System.Windows.Media.Imaging.BitmapImage image {
            get { return PropertyValue<System.Windows.Media.Imaging.BitmapImage>("image"); }
            set { SetPropertyValue<System.Windows.Media.Imaging.BitmapImage>("image", value); }
        }

        public virtual bool showParameters {
            get { return PropertyValue<bool>("showParameters"); }
            set { SetPropertyValue<bool>("showParameters", value); }
        }

        public virtual bool isProductLockedVisible {
            get { return PropertyValue<bool>("isProductLockedVisible"); }
            set { SetPropertyValue<bool>("isProductLockedVisible", value); }
        }

        public virtual bool isProductLocked {
            get { return PropertyValue<bool>("isProductLocked"); }
            set { SetPropertyValue<bool>("isProductLocked", value); }
        }

        public virtual bool isProductConstraintVisible {
            get { return PropertyValue<bool>("isProductConstraintVisible"); }
            set { SetPropertyValue<bool>("isProductConstraintVisible", value); }
        }

        public virtual bool isProductConstraint {
            get { return PropertyValue<bool>("isProductConstraint"); }
            set { SetPropertyValue<bool>("isProductConstraint", value); }
        }

        public virtual bool isPiping {
            get { return PropertyValue<bool>("isPiping"); }
            set { SetPropertyValue<bool>("isPiping", value); }
        }

        /// <summary>
        /// Set for Y- and N-branch dialogs so that init does not switch isPiping on.
        /// </summary>
        public virtual bool disableYAndNbranch {
            get { return PropertyValue<bool>("disableYAndNbranch"); }
            set { SetPropertyValue<bool>("disableYAndNbranch", value); }
        }

        /// <summary>
        /// Duct or pipe whose type supplies the routing preferences and whose document is used to
        /// resolve part ids.
        /// </summary>
        public virtual CRevCurveElement curveElement {
            get { return PropertyValue<CRevCurveElement>("curveElement"); }
            set { SetPropertyValue<CRevCurveElement>("curveElement", value); }
        }

        public SimpleListVM fittingImageList {
            get { return PropertyValue<SimpleListVM>("fittingImageList"); }
            set { SetPropertyValue<SimpleListVM>("fittingImageList", value); }
        }

        /// <summary>
        /// Must assign fittingImageList, because init reads its Items straight after the call.
        /// </summary>
        public abstract void createFittingList();


        public void init() {
            bool bp = true;

            CRevImageItemVM firstCrv = null;

            // Rebuilds the list first, so the selection below always refers to the new list.
            this.createFittingList();

            // Set the first of the list to be currently selected one.
            foreach (CRevImageItemVM crv in fittingImageList.Items) {
                // The break means only the first item is taken, and an empty list leaves the
                // selection untouched. The foreach casts each item to CRevImageItemVM, so an item
                // of another type throws InvalidCastException.
                firstCrv = crv;

                fittingImageList.SelectedItem = firstCrv;

                break;
            }

            // isPiping is only ever set to true here and never back to false, so it stays on
            // across later calls to init.
            if (curveElement != null && curveElement.isPipe() == bp && disableYAndNbranch == false) {
                this.isPiping = true;
            }
        } // public void init()


        public void init(List<MepElementType> types) {
            // Appends rather than replaces, so calling this twice lists the types twice.
            this.fittingTypes.AddRange(types);

            this.init();
        } // public void init(List<MepElementType> types)


        public void onFittingSelected(object sender, EventArgs args) {
            SimpleItemVM selItem = null;

            SimpleListVM imgList = null;

            selItem = null;

            // The sender must be a SimpleListVM, as the lists built by createFittingList are. A
            // null selection leaves selectedType as it was.
            imgList = (SimpleListVM) sender;

            selItem = imgList.SelectedItem;

            if (selItem != null) {
                this.selectedType = ElemId.Create(selItem.Id);
            }

            // Keeps this instance reachable up to this point; it has no other effect.
            GC.KeepAlive(this);
        } // public void onFittingSelected(object sender, EventArgs args)


        /// <summary>
        /// Only the Elbows rule group is read, whatever part type the dialog is for.
        /// </summary>
        public virtual void constraintCheckBoxClicked(object obj) {
            bool bp = true;

            PipeType patp = null;
            DuctType dtp = null;

            RoutingPreferenceManager rpm = null;

            ElementType tmpetp = null;

            RoutingPreferenceRule rp = null;

            MepElementType fType = null;

            tmpetp = null;
            fType = null;

            dtp = null;
            rpm = null;

            if (this.isProductConstraint == bp) {
                // The full list is saved only on the first constrained pass. On later passes
                // fittingTypes is already filtered and would overwrite it.
                if (allFittingTypes.Count == 0) {
                    allFittingTypes.AddRange(fittingTypes);
                }

                fittingTypes.Clear();

                patp = null;
                dtp = null;
                rpm = null;

                // Needs a duct or pipe curve. With neither, rpm is null and GetNumberOfRules
                // throws.
                if (curveElement.isDuct() == bp) {
                    dtp = (DuctType) curveElement.TypeElement;
                    rpm = dtp.RoutingPreferenceManager;
                }
                else if (curveElement.isPipe() == bp) {
                    patp = (PipeType) curveElement.TypeElement;
                    rpm = patp.RoutingPreferenceManager;
                }

                // Example: with three elbow rules, fittingTypes becomes exactly those three parts
                // in rule order. Two rules naming the same part give two entries.
                int n = rpm.GetNumberOfRules(RoutingPreferenceRuleGroupType.Elbows);
                for (int i = 0; i < n; ++i) {
                    rp = rpm.GetRule(RoutingPreferenceRuleGroupType.Elbows, i);

                    tmpetp = (ElementType) curveElement.OwnerDocument.GetElement(rp.MEPPartId);

                    fType = new MepElementType(tmpetp, false);

                    fittingTypes.Add(fType);
                }
            } // if (this.isProductConstraint == bp)
            else {
                // Restores the saved full list. If the constraint was never applied,
                // allFittingTypes is empty and fittingTypes already holds the full list.
                if (allFittingTypes.Count > 0) {
                    fittingTypes.Clear();
                    fittingTypes.AddRange(allFittingTypes);
                }
            }

            // Rebuilds the image list from the swapped types and selects its first item again.
            this.init();
        } // public virtual void constraintCheckBoxClicked(object obj)


        protected virtual void okClicked(object obj) {
            CRevImageItemVM crv = null;

            // Needs a selected item. With none, crv is null and reading crv.Id throws
            // NullReferenceException.
            crv = (CRevImageItemVM) fittingImageList.SelectedItem;

            this.selectedType = ElemId.Create(crv.Id);

            GC.KeepAlive(this);
        } // protected virtual void okClicked(object obj)
    } // public abstract class CRevSelectFittingBaseVM : WindowVM
} // namespace Welvidor.BelviLix.ViewModels
