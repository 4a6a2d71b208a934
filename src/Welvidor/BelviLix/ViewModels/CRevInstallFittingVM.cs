/*
 * Builds the selectable fitting list for the install dialog on top of the shared selection view
 * model. For elbows it can narrow the candidate types to the elbow rules in the routing
 * preferences of the current duct or pipe type, and it keeps the unfiltered list in
 * allFittingTypes so the list can be restored. For other part types it keeps only the types whose
 * primary connector shape matches the round or rectangular profile in m_dData. The result is
 * wrapped in a SimpleListVM whose ItemSelected event goes to onFittingSelected in the base class.
 */
using System.Collections.Generic;
using System.Windows;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;

using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.Utils;

using Welvidor.BelviLix;

namespace Welvidor.BelviLix.ViewModels {
    public class CRevInstallFittingVM : CRevSelectFittingBaseVM {
        /// <summary>
        /// Profile data used only for non-elbow parts; IsRound() decides whether round or
        /// rectangular connector types are kept.
        /// </summary>
        private DimensionData m_dData;
        /// <summary>
        /// Chooses the branch: Elbow turns on the routing-preference step and skips the
        /// connector-shape filter.
        /// </summary>
        private PartType m_partType;

        public virtual CRevInstallFittingParametersParametricVM fittingParameters {
            get { return PropertyValue<CRevInstallFittingParametersParametricVM>("fittingParameters"); }
            set { SetPropertyValue<CRevInstallFittingParametersParametricVM>("fittingParameters", value); }
        }


        public override void createFittingList() {
            bool bp = true;

            RoutingPreferenceManager rpm;

            int tlm;

            SimpleListVM imgList;

            List<SimpleItemVM> imageList;

            PipeType patp;
            DuctType dtp;

            patp = null;
            rpm = null;

            CRevFittingItemVM civ = null, civ2 = null;

            ElementType tmpetp = null;

            RoutingPreferenceRule rp = null;

            MepElementType et = null;

            tmpetp = null;
            et = null;

            imageList = null;

            civ2 = null;
            civ = null;

            imgList = null;

            if (this.m_partType == PartType.Elbow) {
                if (this.isProductConstraint == bp) {
                    // The full list is saved only once. On later passes fittingTypes already holds
                    // the filtered list, and copying it would overwrite the full one.
                    if (allFittingTypes.Count == 0) {
                        allFittingTypes.AddRange(fittingTypes);
                    }

                    fittingTypes.Clear();

                    patp = null;
                    dtp = null;
                    rpm = null;

                    // curveElement must be a duct or a pipe. Otherwise rpm stays null and the
                    // GetNumberOfRules call below throws.
                    if (curveElement.isDuct() == bp) {
                        dtp = (DuctType) curveElement.TypeElement;
                        rpm = dtp.RoutingPreferenceManager;
                    }
                    else if (curveElement.isPipe() == bp) {
                        patp = (PipeType) curveElement.TypeElement;
                        rpm = patp.RoutingPreferenceManager;
                    }

                    tlm = rpm.GetNumberOfRules(RoutingPreferenceRuleGroupType.Elbows);
                    for (int i = 0; i < tlm; ++i) {
                        rp = rpm.GetRule(RoutingPreferenceRuleGroupType.Elbows, i);

                        // Each rule names a part by MEPPartId. The element is resolved in the
                        // curve's own document and added in rule order.
                        tmpetp = (ElementType) curveElement.OwnerDocument.GetElement(rp.MEPPartId);

                        et = new MepElementType(tmpetp, false);

                        fittingTypes.Add(et);
                    }
                } // if (this.isProductConstraint == bp)
                else {
                    // Restores the saved full list. If allFittingTypes was never filled,
                    // fittingTypes ends up empty.
                    fittingTypes.Clear();
                    fittingTypes.AddRange(allFittingTypes);
                }
            }

            imageList = new List<SimpleItemVM>();
            foreach (MepElementType fType in fittingTypes) {
                // Elbows keep every type here, because any narrowing was done above. For other
                // parts, && binds tighter than ||, so a round profile keeps only Round connectors
                // and a non-round profile keeps only Rectangular ones. Types with any other
                // connector shape are never listed.
                if (this.m_partType == PartType.Elbow) {
                    civ2 = new CRevFittingItemVM(fType);
                    imageList.Add(civ2);
                }
                else if (m_dData.IsRound() == bp && fType.PrimaryConnectorShape == ConnectorProfileType.Round ||
                         m_dData.IsRound() == false && fType.PrimaryConnectorShape == ConnectorProfileType.Rectangular) {
                    civ = new CRevFittingItemVM(fType);
                    imageList.Add(civ);
                }
            }

            imgList = new SimpleListVM();
            // Each call builds a fresh SimpleListVM, and its ItemSelected event is routed to the
            // base onFittingSelected.
            imgList.ItemSelected += onFittingSelected;
            imgList.Items = imageList;

            // Assigning the property exposes the new list; init then selects its first item.
            this.fittingImageList = imgList;
        } // public override void createFittingList()
    } // public class CRevInstallFittingVM : CRevSelectFittingBaseVM
} // namespace Welvidor.BelviLix.ViewModels
