/*
 * Draws a live preview of radiators placed under the windows of a space. Per-window location data
 * becomes one view-model item per window. Each enabled item is resolved to a radiator variant by
 * making its size active on the product family, and is drawn as a temporary DirectShape box plus a
 * TextNote showing its window number. initPreviewControl must run first: it builds the view list,
 * makes a temporary 3D view, limits the section box to the space and subscribes onPreviewChanged.
 * After that, each view change deletes the previous temporary elements and redraws them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Geometry;
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Welvidor.BelviLix.Install
{
    internal partial class CRevRadiatorInstallManager : CRevProductInstallManagerBase, IDisposable
    {
        private short m_pipeSize_mm = 0;
        private BuildingEnvelopeAnalyzer m_envelopeAnalyzer = null;
        /// <summary>
        /// Keyed by window index. createRadiatorItems reads keys 1 to Count, so the keys must run
        /// contiguously from 1, and updateSpacePreview looks items up by their windowIndex.
        /// </summary>
        private Dictionary<int,CRevRadiatorLocationData> m_radiatorLocationData = new Dictionary<int, CRevRadiatorLocationData>();
        /// <summary>
        /// Ids of the DirectShapes and TextNotes from the last redraw. updateSpacePreview deletes
        /// them at its start, so each redraw replaces rather than piles up elements.
        /// </summary>
        private List<ElementId> m_temporaryPreviewElements = new List<ElementId>();
        private CRevRadiatorToSpaceVM m_mainVm = null;
        private static string m_VmId;
        private CRevPreviewControl m_previewController = null;
        private PreviewControl m_previewCtrl = null;

        /// <summary>
        /// Runs once, when the type is first used, so every instance shares the same m_VmId string.
        /// </summary>
        static CRevRadiatorInstallManager()
        { 
            Guid id = Guid.NewGuid();
            m_VmId = id.ToString();
        }

        public CRevRadiatorInstallManager(Document document) : base(document) {
        }

        virtual protected void Dispose(bool disposing) {
            if (disposing) {
                releaseResources();
            }
        }

        /// <summary>
        /// The handler is removed before the view model is disposed, so the view model holds no
        /// callback into this manager afterwards.
        /// </summary>
        private void releaseResources() {
            if (m_mainVm != null) {
                if (m_mainVm.previewVm != null) {
                    if (m_previewController != null) {
                        m_mainVm.previewVm.ViewChanged -= this.onPreviewChanged;
                    }
                    ((IDisposable)m_mainVm).Dispose();
                }
            }
            if (m_previewController != null) {
                ((IDisposable)m_previewController).Dispose();
            }
            GC.KeepAlive((Object)this);
        }
        /// <summary>
        /// Only the first entry of SelectedItems is used. It returns early when that entry is null
        /// or the family's active variant is not a CRevRadiator; otherwise it delegates to the
        /// overload taking the connection view model.
        /// </summary>
        private void updateRadiatorPreview([param: MarshalAs(UnmanagedType.U1)] bool resetZoom) {
            CRevRadiator selectedRadiator = null;
            CRevRadiatorItemVM item = (CRevRadiatorItemVM)m_mainVm.productItems.SelectedItems[0];
            if (item == null)
                return;
            
            IRevProductFamily model = (IRevProductFamily)item.model;
            
            selectedRadiator = model.sizeData.activeVariant as CRevRadiator;
            if (selectedRadiator == null)
                return;

            updateRadiatorPreview(m_mainVm.radiatorConnVM, selectedRadiator, resetZoom);
            GC.KeepAlive((Object)this);
        }
        private void updateSpacePreview() {
            CRevDocument revDoc = null;

            View activeProductView = null;
            Element element = null;

            System.Collections.IEnumerator radiatorItemEnumerator = null;
            CRevRadiatorItemVM itemVm = null;
            CRevRadiator selectedRadiator = null;
            CRevRadiatorLocationData locationData = null;

            XYZ translatedRadiatorLocation = null;
            XYZ radiatorLocation = null;
            XYZ radiatorNormal = null;
            XYZ radiatorAlignment = null;

            Solid solidCopy = null;
            DirectShape dShape = null;
            TextNoteOptions txtOptions = null;
            TextNote txtNote = null;

            revDoc = CRevDocument.get(m_document);

            // Free prior temporary preview DirectShapes & TextNotes
            foreach (ElementId temporaryPreviewElemId in m_temporaryPreviewElements) {
                // Only ids that still resolve to an element are deleted, so the Delete call is
                // skipped for elements already gone from the document.
                if (m_document.GetElement(temporaryPreviewElemId) != null)
                    m_document.Delete(temporaryPreviewElemId);
            }
            m_temporaryPreviewElements.Clear();

            activeProductView = null;
            // Without a resolved view the boxes are still created, but the highlight colour and
            // the text notes are skipped, since both need a view.
            if (m_previewController.currentPreviewViewId != null) {
                element = m_document.GetElement(m_previewController.currentPreviewViewId);
                if (element != null)
                    activeProductView = element as View;
            }

            radiatorItemEnumerator = ((System.Collections.IEnumerable)m_mainVm.productItems).GetEnumerator();
            while (radiatorItemEnumerator.MoveNext()) {
                itemVm = (CRevRadiatorItemVM)radiatorItemEnumerator.Current;

                // Disabled radiator, no DirectShape or TextNote to render
                if (!itemVm.IsEnabled)
                    continue;
                
                // getModelItem changes the family's active size and the manager's active product
                // for each item, so after the loop these reflect the last enabled item.
                selectedRadiator = getModelItem(itemVm);
                if (selectedRadiator == null)
                    continue;

                // A variant reporting zero thickness is drawn 100 mm deep.
                int radiatorThickness_mm = selectedRadiator.thickness_mm != 0 ? selectedRadiator.thickness_mm : 100;

                // The Dictionary indexer throws KeyNotFoundException when an item's windowIndex
                // has no location entry.
                locationData = m_radiatorLocationData[itemVm.windowIndex];

                double radiatorWidth = UnitUtils.ConvertToInternalUnits(itemVm.width, UnitTypeId.Millimeters);
                double radiatorHeight = UnitUtils.ConvertToInternalUnits(itemVm.height, UnitTypeId.Millimeters);
                double radiatorLength = UnitUtils.ConvertToInternalUnits(radiatorThickness_mm, UnitTypeId.Millimeters);
                // Both offsets come from the main view model in millimetres and are converted to
                // Revit internal feet like the sizes above.
                double windowOffset = UnitUtils.ConvertToInternalUnits(m_mainVm.offsetLevel.Value, UnitTypeId.Millimeters);
                double offsetFromWall = UnitUtils.ConvertToInternalUnits(m_mainVm.offsetWall.Value, UnitTypeId.Millimeters);

                translatedRadiatorLocation = locationData.direction;
                radiatorLocation = locationData.location;
                radiatorNormal = locationData.normal;
                // Box centre is the window location moved back half the width along the direction,
                // out along the normal by half the depth plus the wall offset, and up by half the
                // height plus the level offset. Example: width 600, depth 100, wall offset 50,
                // height 500, level offset 150 (all mm) gives location − 300·direction +
                // 100·normal + 400·Z mm.
                radiatorLocation = radiatorLocation.Subtract(translatedRadiatorLocation.Multiply(radiatorWidth / 2));
                radiatorLocation = radiatorLocation.Add(radiatorNormal.Multiply((radiatorLength / 2) + offsetFromWall));
                radiatorLocation = radiatorLocation.Add(XYZ.BasisZ.Multiply((radiatorHeight / 2) + windowOffset));

                Box radiatorBox = new Box(radiatorWidth, radiatorLength, radiatorHeight, radiatorLocation,
                    translatedRadiatorLocation, radiatorNormal);
                
                solidCopy = radiatorBox.CreateSolid();
                dShape = DirectShapeBuilder.CreateSolidBased(m_document, solidCopy, BuiltInCategory.OST_MechanicalEquipment);
                if (dShape != null) {
                    m_temporaryPreviewElements.Add(dShape.Id);
                    // Only selected items get the blue override, and only in the active preview
                    // view.
                    if (itemVm.IsSelected && activeProductView != null)
                        dShape.SetColor(new Color(76, 117, 209), activeProductView, false);
                }

                if (activeProductView == null)
                    continue;
                
                txtOptions = new TextNoteOptions();
                txtOptions.HorizontalAlignment = HorizontalTextAlignment.Right;
                txtOptions.VerticalAlignment = VerticalTextAlignment.Bottom;
                txtOptions.TypeId = m_document.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);

                radiatorAlignment = radiatorNormal;
                // The label sits at the unshifted window location, pushed out along the normal by
                // the full depth plus the wall offset plus 0.01 × view scale feet, so the gap
                // grows with scale. At scale 50, 0.5 ft is added.
                radiatorAlignment = locationData.location.Add(radiatorAlignment.Multiply((radiatorLength) + (offsetFromWall) + 0.01 * activeProductView.Scale));

                txtNote = TextNote.Create(m_document, activeProductView.Id, radiatorAlignment, 0.25, itemVm.windowIndex.ToString(), txtOptions);
                if (txtNote != null)
                    m_temporaryPreviewElements.Add(txtNote.Id);
            }
            
            // Commits so the new elements show in the preview, then restarts so an open
            // transaction remains for the next redraw or edit. This expects the document's active
            // transaction to be started on entry.
            revDoc.activeTransaction.Commit();
            revDoc.activeTransaction.Start();
        }

        private List<CRevRadiatorItemVM> createRadiatorItems() {
            List<CRevRadiatorItemVM> items = new List<CRevRadiatorItemVM>();
            IRevProductFamily family = m_prManager.activeSource.activeProduct;
            

            // One item per location entry, numbered from 1. Window width and offset are stored as
            // rounded millimetres, e.g. 3.937 ft becomes 1200.
            for (int i = 1; i < m_radiatorLocationData.Count + 1; ++i) {
                // Every item is built on the same family object, so size changes made through one
                // item's model affect the others.
                IRevPropertyObject propObj = (family as IRevPropertyObject);
                CRevRadiatorItemVM itemvm = new CRevRadiatorItemVM(family, propObj);
                CRevRadiatorLocationData locationData = m_radiatorLocationData[i];
                itemvm.windowIndex = i;
                itemvm.windowWidth = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(locationData.windowWidth_ft, UnitTypeId.Millimeters));
                itemvm.windowOffset = (int)Math.Round(UnitUtils.ConvertFromInternalUnits(locationData.windowOffset_ft, UnitTypeId.Millimeters));
                
                items.Add(itemvm);
            }
            GC.KeepAlive((Object)this);
            return items;
        }
        
        private void initPreviewControl(Space space, CRevTransaction transaction) {
            List<View> views = null;

            views = new List<View>();
            views.Add(m_document.ActiveView);
            // The active view comes first in the list, followed by every 3D view instance.
            views.AddRange(ElementIter.ViewInstances(m_document, Autodesk.Revit.DB.BuiltInCategory.OST_Views, ViewType.ThreeD));

            m_previewController.createViewList(views);
            // An open transaction is committed before the temporary 3D view is created, and a new
            // one is started afterwards for the section box and view setup.
            bool transactionStarted = transaction.HasStarted();

            if (transactionStarted == true)
                transaction.Commit();
            m_previewController.createTemporary3DView();
            transaction.Start();

            m_previewController.sectionBoxElements.Clear();

            m_previewController.toleranceOffset = 500;

            // The section box is fitted to the space alone, replacing any earlier elements.
            List<Element> sectionBoxElements = new List<Element>();
            sectionBoxElements.Add(space);
            m_previewController.sectionBoxElements.AddRange(sectionBoxElements);

            // releaseResources removes this subscription.
            m_mainVm.previewVm.ViewChanged += this.onPreviewChanged;
            m_previewController.setCurrentView(m_document.ActiveView.Id);

            // When no transaction was open on entry, the one started above is committed, so the
            // caller gets back the transaction state it passed in.
            if (!transactionStarted)
                transaction.Commit();

            GC.KeepAlive((Object)this);
        }

        public void Dispose() {
            Dispose(true); GC.SuppressFinalize((Object)this); GC.KeepAlive((Object)this);
        }

        /// <summary>
        /// The controller handles the change first, because updateSpacePreview then reads its
        /// currentPreviewViewId to pick the view for colours and labels.
        /// </summary>
        private void onPreviewChanged(object param, EventArgs e) {
            if (m_previewController != null) {
                m_previewController.onViewChanged(param, e);
                updateSpacePreview();
            }
        }

        /// <summary>
        /// The item's width and height are passed as strings to select the active size. The family
        /// then becomes the active product and its data is fetched. The result is null when the
        /// active variant is not a CRevRadiator.
        /// </summary>
        private CRevRadiator getModelItem(CRevRadiatorItemVM item) {
            IRevProductFamily family = (IRevProductFamily)item.model;
            CRevRadiator radiator = null;

            int windowWidth = item.width;
            int windowHeight = item.height;
                        
            family.sizeData.setActiveSize(windowWidth.ToString(), windowHeight.ToString());
            m_prManager.activeSource.activeProduct = family;
            m_prManager.fetchActiveProductData();

            radiator = family.sizeData.activeVariant as CRevRadiator;
            GC.KeepAlive((Object)this);
            return radiator;
        }
    }
}
