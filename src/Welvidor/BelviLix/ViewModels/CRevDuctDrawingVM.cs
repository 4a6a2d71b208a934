/*
 * Drives the duct drawing dialog by building the duct type list with previews, recording a chosen
 * type in the dialog data, and preselecting the duct system from a reference curve. Choosing a
 * type rebuilds the size lists and keeps the previous size where possible. It also sets the
 * rectangular/oval flag and refreshes the offset fields only when that flag flips.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Autodesk.Revit.DB;

using Welvidor.WPFAPI.ViewModels.Utils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitCommonUtils;

namespace Welvidor.BelviLix.ViewModels {
    public class CRevDuctDrawingVM : CRevPvCurveDrawingBaseVM {

        /// <summary>
        /// Backing field for the shared instance; it stays null until instance is first read, and
        /// later reads reuse it.
        /// </summary>
        static CRevDuctDrawingVM  m_instance;

        public static CRevDuctDrawingVM instance => m_instance ?? (m_instance = new CRevDuctDrawingVM());

        protected override void initDialogFieldsByReferenceCurve(CRevCurveElement referenceCurve) {

            CRevImageItemVM item = null;
            ElementId systemId = null;

            // Without a duct system value the method returns here, so the base initialisation is
            // skipped as well.
            if (!referenceCurve.Parameters.tryGetValue(BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, out systemId)) {
                return;
            }

            // Selects the first item whose Id equals the system id's value; if none matches, the
            // current selection is left unchanged. Every item must be a CRevImageItemVM or the
            // cast throws.
            foreach (var o in systemImageList.Items) {

                item = (CRevImageItemVM) o;
                if (item.Id == ElemId.GetValue(systemId)) {

                    systemImageList.SelectedItem = item;
                    break;
                }
            }

            base.initDialogFieldsByReferenceCurve(referenceCurve);
        }

        protected override void onCurveSelected(object sender, EventArgs args) {

            SimpleItemVM curveType;
            bool oldValue;
            bool isRectOvalSerieSelectedOld;
            int finalValue;

            curveType = null;

            var imageVm = (SimpleListVM) sender;

            curveType = imageVm.SelectedItem;

            // With no selected item, the dialog data and size lists stay unchanged.
            if (curveType == null) {
                return;
            }

            m_dialogData.setSelectedCurveType(ElemId.Create(curveType.Id));

            // Rectangular and oval types count as the rectangular/oval series (1); any other
            // shape, such as round, gives 0.
            switch (m_dialogData.selectedCurveType.shape()) {

                case ConnectorProfileType.Rectangular:
                case ConnectorProfileType.Oval:

                    finalValue = 1;
                    break;

                default:
                    finalValue = 0;
                    break;
            }

            isRectOvalSerieSelectedOld = isRectOvalSerieSelected;
            isRectOvalSerieSelected = finalValue == 1 ? true : false;

            // Example: moving from a round type to a rectangular one turns the flag from false to
            // true, so the offset fields are refreshed below; moving between two rectangular types
            // does not.
            if (isRectOvalSerieSelected != isRectOvalSerieSelectedOld) {
                oldValue = true;
            } else {
                oldValue = false;
            }

            createSizeList(m_dialogData.selectedCurveType, false);

            if (oldValue) {
                alignmentVm.UpdateOffsetFields();
            }
        }

        // This method is called if the reference curve is not defined. Eg. the user starts the dialog by pushing the drawing
        // command button
        protected override void createCurveList() {

            SimpleListVM imageVm;
            List<SimpleItemVM> imageList = null;

            using (CElementParameters parameters = new CElementParameters()) {

                imageList = new List<SimpleItemVM>();
                CRevDuctImageListItemVM item;
                string thumbName = string.Empty;

                item = null;

                imageVm = null;
                foreach (var curveType in m_dialogData.curveTypes) {

                    thumbName = string.Empty;
                    // One parameter reader is reused for every type by pointing it at the next
                    // element, and it is disposed when the using block ends.
                    parameters.setElement(curveType.curveType);

                    parameters.tryGetValue(BuiltInParameter.ALL_MODEL_TYPE_MARK, out thumbName);

                    var previewSize = new Size(60, 60);

                    item = new CRevDuctImageListItemVM(curveType.curveType.GetPreviewImage(previewSize), thumbName, curveType.curveType.Name, ElemId.GetValue(curveType.curveType.Id));

                    imageList.Add(item);
                }

                imageList.Sort(new CRevCurveNameComparer());

                imageVm = new SimpleListVM();

                // The handler is attached before Items is set, and the previous list's handler is
                // detached, so only the new list drives onCurveSelected.
                imageVm.ItemSelected += onCurveSelected;

                imageVm.Items = imageList;
                if (curveImageList != null) {
                    curveImageList.ItemSelected -= onCurveSelected;
                }

                curveImageList = imageVm;
            }
        }

        /// <summary>
        /// Fills the round and the rectangular size lists with the type's sizes (a rectangular
        /// series uses one list for width and height); unless initial, the size shown before is
        /// then reselected as closely as the new lists allow.
        /// </summary>
        protected void createSizeList(CRevCurveType curveType, bool initial) {
            // Read before the collections are replaced; an initial build reads nothing and so
            // reselects nothing.
            Welvidor.RevitAPI.Common.DimensionData oldSize = initial ? null : activeSize();
            List<double> sizes = curveType.nominalSizes;
            // Each collection is a separate copy of the type's nominal sizes, so changing one
            // leaves the others as they are.
            SetPropertyValue("circSizes", new System.Collections.ObjectModel.ObservableCollection<double>(sizes));
            SetPropertyValue("widthSizes", new System.Collections.ObjectModel.ObservableCollection<double>(sizes));
            SetPropertyValue("heightSizes", new System.Collections.ObjectModel.ObservableCollection<double>(sizes));
            if (oldSize != null)
                setDefaultActiveSize(oldSize.Diameter, oldSize.Width, oldSize.Height);
        }
    }
}
