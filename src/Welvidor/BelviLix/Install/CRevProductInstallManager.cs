/*
 * Drives the interactive placement of a product into the Revit document for one install session,
 * split across a partial class whose other parts use these helpers. A toolbar window and its view
 * model are created up front and later bound to the product, its property manager and its attached
 * product. While the toolbar is shown, each placed family instance arrives through
 * onInstancePlaced, which records its id, enforces single-instance mode, pushes toolbar property
 * values to it and sets its offsets. Separate routines run end-of-curve, side-of-curve and
 * angled-bend placement, picking targets from the user and collecting the created elements.
 * Transaction restarts, cancellation, the saved family symbol and property lookups share state
 * through installedElementIds, m_product and m_toolbarVM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Welvidor;
using Welvidor.BelviLix;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;
using Welvidor.BelviLix.Common.Product;
using Welvidor.BelviLix.GUI;
using Welvidor.BelviLix.GUI.Views;
using Welvidor.BelviLix.Interfaces;
using Welvidor.BelviLix.Interop;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;
using Welvidor.RevitAPI.Common;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI.Element.Providers;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.Views.Utils;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.Install
{
   partial class CRevProductInstallManager : CRevProductInstallManagerBase
   {
      #region Fields
      /// <summary>
      /// Exposed through preInstalledElements with no checks, so it may be null until a caller
      /// assigns it.
      /// </summary>
      private List<Element> m_preinstalledElements;
      private InstallToolbarWindow m_toolbarWnd;
      private CRevInstallToolbarVM m_toolbarVM;
      private CRevProductPropertyManager m_propManager;
      private FamilySymbol m_originalLoadedFamilySymbol;
      /// <summary>
      /// Static, so the last toolbar position is kept across manager instances; closeToolbarWindow
      /// writes both values when it closes the window.
      /// </summary>
      private static double toolbarPositionTop = -9999.0;
      private static double toolbarPositionLeft = -9999.0;
      #endregion

      #region Constructors
      public CRevProductInstallManager(Document document)
         : base(document)
      {
         // The toolbar view model and window are created once per manager; closeToolbarWindow
         // disposes the window and sets the field to null.
         m_toolbarVM = new CRevInstallToolbarVM();
         m_toolbarWnd = new InstallToolbarWindow(m_toolbarVM);
         m_originalLoadedFamilySymbol = null;
      }
      #endregion

      #region Properties
      //--------------------------------------------------------------
      public List<Element> preInstalledElements
      {
         get
         {
            return m_preinstalledElements;
         }
         set
         {
            m_preinstalledElements = value;
         }
      }
      //--------------------------------------------------------------
      #endregion !Properties

      #region Private methods

      //------------------------------------------------------------------
      private void closeToolbarWindow()
      {
         // Stores the window position before Close so it is still readable, then detaches the data
         // context and releases the window; a second call does nothing because the field is null
         // by then.
         if (m_toolbarWnd != null)
         {
            toolbarPositionTop = m_toolbarWnd.Top;
            toolbarPositionLeft = m_toolbarWnd.Left;

            m_toolbarWnd.ModelessDialogResult = true;

            m_toolbarWnd.Close();
            m_toolbarWnd.DataContext = null;

            (m_toolbarWnd as IDisposable)?.Dispose();
            m_toolbarWnd = null;
         }
      }
      //------------------------------------------------------------------
      private void showToolbar(CRevProductPropertyManager propManager)
      {
         // The view model receives updatePropertyValue and interruptRevit as callbacks, so toolbar
         // edits and Esc requests come back into this manager.
         m_toolbarVM.init(m_product, propManager, m_attachedProduct, updatePropertyValue, interruptRevit);

         // productSelectionPanel can be null, so the attached-product selection hook is set only
         // when the panel exists.
         if (m_toolbarVM.productSelectionPanel != null)
         {
            m_toolbarVM.productSelectionPanel.selectAttachedProductAction = attachedProductSelection;
         }

         // The preview is drawn once with resetZoom true, and the connection-index callback
         // redraws it whenever the radiator connection changes.
         if (m_product.showRadiatorPreview)
         {
            m_toolbarVM.radiatorConnVM.connectionIndexChanged = updateRadiatorPreview;
            updateRadiatorPreview(true);
         }

         WindowManager wndManager = WindowManager.Instance;
         wndManager.ShowModelessWindow(m_toolbarWnd, m_toolbarVM, CRevInstallToolbarVM.vmId, true);

         // GC.KeepAlive keeps this manager reachable at least until this point, while the modeless
         // window holds callbacks into it.
         GC.KeepAlive(this);
      }
      //------------------------------------------------------------------
      private void updateRadiatorPreview(bool resetZoom)
      {
         // Only a CRevRadiator product gets a preview; any other product type leaves the preview
         // untouched.
         CRevRadiator radiator = null;
         radiator = m_product as CRevRadiator;
         if (radiator != null)
         {
            updateRadiatorPreview(m_toolbarVM.radiatorConnVM, radiator, resetZoom);
         }

         GC.KeepAlive(this);
      }
      //------------------------------------------------------------------
      ///--------------------------------------------------------------
      private void onInstancePlaced(Element element)
      {
         // Callback set as onNewInstanceAdded on installers, so it runs for every instance they
         // create; anything that is not a FamilyInstance is ignored.
         CRevToolbarSimplePropertyItemVM propItem = null;
         FamilyInstance instance = null;

         instance = element as FamilyInstance;
         if (instance == null)
            return;
         CRevElement el = null;

         if (element != null && element.IsValidObject)
         {
            const bool enabled = true;
            // The count is checked before the Add below, so in single-instance mode the first
            // placed element is kept and each later one is deleted without being recorded or
            // configured.
            if (installedElementIds.Count == 1 && m_product.installOneInstance == enabled)
            {
               // Delete instances which are more than 1
               m_document.Delete(element.Id);
               GC.KeepAlive(this);
               return;
            }
            installedElementIds.Add(element.Id);
         }
         // The current placement mode is re-sent to the toolbar view model only when the first
         // instance has just been recorded.
         if (installedElementIds.Count == 1)
         {
            m_toolbarVM.setPlacementMode((int)m_toolbarVM.placementMode);
         }

         // Only simple property items are applied here; other item kinds in propertyItems are
         // skipped.
         foreach (VMBase prop in m_toolbarVM.propertyItems)
         {
            propItem = prop as CRevToolbarSimplePropertyItemVM;

            if (propItem != null && propItem.property != null)
            {
               // Properties with any other update mode are not written at placement time.
               if (propItem.property.updateMode == PropertyUpdateMode.Always
                  || propItem.property.updateMode == PropertyUpdateMode.RealTime)
               {
                  if (propItem.isValid && !propItem.property.isUIPropertyOnly)
                  {
                     // synchToModel runs before applyToElement so the element gets the value
                     // currently in the toolbar, not an older model value.
                     propItem.synchToModel();
                     propItem.property.applyToElement(element);
                  }
               }
            }
         }

         //--------------------------------------------------
         // Set offset
         if (m_toolbarVM.placementMode != CRevPlacementMode.SideOfDuct)
         {
            // Offsets are applied only outside SideOfDuct mode and only when both the installation
            // and face offset fields hold valid values.
            if (m_toolbarVM.offsetPanel != null && m_toolbarVM.offsetPanel.offsetInstallation.IsValueValid &&
                m_toolbarVM.offsetPanel.offsetFace.IsValueValid)
            {
               // Initialize offset parameters when placement mode is either at the top or at the end of duct.
               double offsetInstallationInUnit = 0.0;
               // Each case yields offsetInstallationInUnit in millimetres, the value passed to
               // setOffset below.
               switch (m_toolbarVM.placementMode)
               {
                  // EndOfDuct starts from the placed instance's own host offset and shifts it by
                  // the collar difference; for example a host offset of 2500, default collar 100
                  // and active collar 80 sends 2520 to updateOffsetValues.
                  case CRevPlacementMode.EndOfDuct:
                     using (var parameters = new CElementParameters(instance))
                     {
                        parameters.tryGetValue(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, ref offsetInstallationInUnit, UnitTypeId.Millimeters);
                     }
                     m_toolbarVM.offsetOptions.offsetProvider.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Installation;
                     m_toolbarVM.offsetPanel.updateOffsetValues(
                        offsetInstallationInUnit +
                        (m_toolbarVM.offsetOptions.offsetProvider.defaultCollarLength - m_toolbarVM.offsetOptions.offsetProvider.activeCollarLength));
                     // The adjustment point is switched back to Connection before reading
                     // offsetInst, so the value reported is measured at the connection.
                     m_toolbarVM.offsetOptions.offsetProvider.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Connection;
                     offsetInstallationInUnit = m_toolbarVM.offsetOptions.offsetProvider.offsetInst;
                     break;

                  case CRevPlacementMode.SmartCollar:
                     {
                        m_toolbarVM.offsetPanel.isCollarLengthEnabled = true;
                        using (el = new CRevElement(instance))
                        {
                           // Connector height relative to the level: the first end connector's Z
                           // is converted to millimetres and the level's project elevation, also
                           // in millimetres, is subtracted.
                           double connectorLvl = UnitUtils.ConvertFromInternalUnits(el.endConnectors.connectorAt(0).connector.Origin.Z, UnitTypeId.Millimeters);
                           connectorLvl = connectorLvl - UnitUtils.ConvertFromInternalUnits(el.level.ProjectElevation, UnitTypeId.Millimeters);
                           double offsetInstallationInUnitValueForSmartCollar = 0.0;
                           using (var parameters = new CElementParameters(instance))
                           {
                              parameters.tryGetValue(BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, ref offsetInstallationInUnitValueForSmartCollar, UnitTypeId.Millimeters);
                           }

                           double collarLengthValue = 0.0;
                           // The collar length is read from the parameter named Collar_Length; if
                           // tryGetValue does not find it, 0 remains.
                           el.Parameters.tryGetValue("Collar_Length", ref collarLengthValue, UnitTypeId.Millimeters);

                           //calculate top limit and value of collar length 
                           double collarLengthOnTop = offsetInstallationInUnitValueForSmartCollar - connectorLvl - collarLengthValue;
                           // Worked case: host offset 3000, connector level 2800 and collar 100
                           // give collarLengthOnTop 100; a requested installation offset of 3100
                           // gives offsetHeightCollar 300 and a collar length of 200.
                           double offsetHeightCollar = m_toolbarVM.offsetPanel.offsetInstallation.ValueRelativeToOffset - connectorLvl;
                           double length = offsetHeightCollar - collarLengthOnTop;

                           //check lower and upper limit
                           double minCollarLength = m_toolbarVM.offsetOptions.offsetProvider.collarLengthMin;
                           // The computed length decides the adjustment point: inside the
                           // provider's min and max it is applied at the top, otherwise it is
                           // clamped and the offset is taken from the connection.
                           double maxCollarLength = m_toolbarVM.offsetOptions.offsetProvider.collarLengthMax;

                           if (length >= minCollarLength && length <= maxCollarLength)
                           {
                              //offset on top
                              m_toolbarVM.offsetOptions.offsetProvider.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Top;
                              // The computed length is written to the collar field and the
                              // requested installation offset is used unchanged.
                              m_toolbarVM.offsetPanel.collarLength.Value = length;
                              offsetInstallationInUnit = m_toolbarVM.offsetPanel.offsetInstallation.ValueRelativeToOffset;
                           }
                           else
                           {
                              //offsrt on bottom 
                              m_toolbarVM.offsetOptions.offsetProvider.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Connection;
                              // Values below the minimum are clamped to the minimum and values
                              // above the maximum to the maximum; the connection offset is then
                              // pinned to the connector level and the provider recomputes the
                              // installation offset.
                              if(length < minCollarLength)
                                 m_toolbarVM.offsetPanel.collarLength.Value = minCollarLength;
                              else
                                 m_toolbarVM.offsetPanel.collarLength.Value = maxCollarLength;
                              m_toolbarVM.offsetPanel.offsetConnection.ValueRelativeToOffset = connectorLvl;
                              offsetInstallationInUnit = m_toolbarVM.offsetOptions.offsetProvider.offsetInst;
                           }
                           // Both branches leave the provider at Connection after the case, so
                           // later readers see the default adjustment point.
                           m_toolbarVM.offsetOptions.offsetProvider.collarAdjustmentPoint = CRevCollarAdjustmentPoint.Connection;
                        }
                        break;
                     }

                  default:
                     // Other placement modes take the installation offset straight from the
                     // toolbar field.
                     offsetInstallationInUnit = m_toolbarVM.offsetPanel.offsetInstallation.ValueRelativeToOffset;
                     break;
               }

               double offsetFaceInUnit = m_toolbarVM.offsetPanel.offsetFace.Value;

               // double.MinValue stands for no collar length when the collar field is absent or
               // invalid.
               double collarLengthInUnit = double.MinValue;
               if (m_toolbarVM.offsetPanel.collarLength != null && m_toolbarVM.offsetPanel.collarLength.IsValueValid)
               {
                  collarLengthInUnit = m_toolbarVM.offsetPanel.collarLength.Value;
               }

               // Free placement is reported to setOffset only when componentInstallation is true
               // and the mode is Free.
               const bool isAutoRotation = true;
               bool isFreePlacement = false;
               if (m_product.componentInstallation == isAutoRotation
                  && m_toolbarVM.placementMode == CRevPlacementMode.Free)
               {
                  isFreePlacement = true;
               }

               // setOffset runs before installationPostOperation, so the post operation sees the
               // instance with its offsets already applied.
               m_product.setOffset(instance, offsetInstallationInUnit, offsetFaceInUnit, collarLengthInUnit, isFreePlacement);
               m_product.installationPostOperation(instance);

            }
         }
         // Quite strange but it seems that installation selects an installed component
         // even we unchecked it after the installation with
         // "If checked, component(s) will be selected after the installation."
         // - setting. Therefore we clear selection from the active document to fix the issue.
         m_uiDocument.Selection.ClearSelection();

         // Because the selection is cleared after every placement, no placed component stays
         // selected at the end of this callback.
         GC.KeepAlive(this);
      }
      //------------------------------------------------------------------
      private unsafe List<Element> installToEndOfCurve(CRevProductInstaller productInstaller)
      {
         // Install duct end sprinkler
         const bool success = true;
         // Three placement paths: sprinklers loop over picked pipe ends, springer components use
         // the size-solver route, and every other product goes through the installer's own
         // end-of-curve routine.
         CRevSprinkler sprinkler = null;
         sprinkler = m_product as CRevSprinkler;
         if (sprinkler != null)
         {
            CRevProductInstaller installer = new CRevProductInstaller(m_uiDocument, m_product);
            installer.onNewInstanceAdded = onInstancePlaced;
            List<Element> installed = new List<Element>();

            bool keepWorking = false;

            // Repeats until the pick returns nothing or a target without a curve; each pass
            // rebuilds the filter from the sprinkler and adds the one-free-connector rule with
            // matchExactly off.
            do
            {
               keepWorking = false;
               var elementFilter = sprinkler.targetElementFilter();
               // Sprinkler end of curve is connected only one free connection.
               var ruleConnector = new CRevConnectorCountFilterRule(1, CRevConnectionState.UnConnected);
               ruleConnector.matchExactly = false;
               elementFilter.addRule(ruleConnector);
               CRevProductInstallTarget target = CRevProductInstallTarget.pickTarget(m_uiDocument, elementFilter, true,
                  CRevString.localStr(63632, "Select a host for the sprinkler."));
               if (target != null)
                  target.useNearestConnector = true;
               // The explicit bool conversion of targetCurve decides whether a curve was picked;
               // any other target ends the loop.
               if ((target != null) && (bool)target.targetCurve)
               {
                  keepWorking = true;
                  if (installer.installNextToPipe(target, CRevProductInstallationType.EndOfCurve))
                  {
                     // installNextToPipe triggers onInstancePlaced, which appends to
                     // installedElementIds, so the last id there is taken as the element just
                     // placed.
                     int last = (installedElementIds.Count - 1);
                     installed.Add(m_document.GetElement(installedElementIds[last]));
                  }
               }
            } while (keepWorking);

            GC.KeepAlive(this);
            return installed;
         }
         // Install components with Welvidor algorithm
         else if(m_product.isMC && m_product.classification.partClassId == QPDPartClass.PartClassSpringer)
         {
            // A springer that is not a CRevComponent, a missing filter, a cancelled or curve-less
            // pick, a missing target reference or a failed load all return null, even after
            // earlier passes added instances.
            var springer = m_product as CRevComponent;
            if (springer == null)
            {
               return null;
            }

            // Direct cast: an active source of any other type throws InvalidCastException here.
            CRevProductSource source = (CRevProductSource)m_prManager.activeSource;
            var eleFilter = m_product.targetElementFilter();
            if (eleFilter == null)
            {
               GC.KeepAlive(this);
               return null;
            }
            eleFilter.document = m_document;
            List<Element> instances = new List<Element>();
            // Each pass picks a host, sizes the product for it, loads it and places it; the loop
            // ends only through one of the returns.
            while (true)
            {
               var target = CRevProductInstallTarget.pickTarget(m_uiDocument, eleFilter, false,
                  CRevString.localStr(22654, "Select a host for the component."));
               if (target != null && target.targetCurve != null)
               {
                  var calculator = new CRevComponentSizeSolver(m_document);
                  // MRV data is fetched only when the solver returns a size for the picked curve;
                  // otherwise the product keeps its previous data.
                  var res = calculator.resolveSize(target.targetCurve, false);
                  if (res != null)
                  {
                     springer.fetchMrvData(source.mrv, m_product.classification.partClassId, m_product.productFamilyId, m_product.headerId, res);
                  }
               }
               else
               {
                  GC.KeepAlive(this);
                  return null;
               }

               // target is non-null here because the else branch above has already returned.
               if (target.targetReference == null)
               {
                  GC.KeepAlive(this);
                  return null;
               }
               if (!m_prManager.load(m_product))
               {
                  GC.KeepAlive(this);
                  return null;
               }

               FamilyInstance instance = null;
               // A successful placement continues with another pick; the first unsuccessful one
               // returns the instances collected so far.
               if (productInstaller.installEndOfCurve(target.targetReference, ref instance) == success)
               {
                  if (instance != null)
                  {
                     instances.Add(instance);
                  }
                  continue;
               }
               else
               {
                  GC.KeepAlive(this);
                  return instances;
               }
            }
         }
         else
         {
            // System class 0 is passed when the property manager has no connections; otherwise the
            // first connection's system decides it.
            int systemClass = 0;
            if (m_propManager.connections.Count > 0)
            {
               systemClass = m_propManager.connections[0].system.systemClassification;
            }

            // Try to resolve size for the target
            bool autoSizing = true;
            // A valid collar length entered in the toolbar switches automatic sizing off.
            if (m_toolbarVM.offsetPanel.collarLength != null && m_toolbarVM.offsetPanel.collarLength.IsValueValid)
            {
               autoSizing = false;
            }

            // Whatever the installer returns, null included, goes straight back to the caller.
            List<Element> insertedElements = productInstaller.installEndOfCurve(systemClass, autoSizing);
            GC.KeepAlive(this);
            return insertedElements;
         }
      }
      //------------------------------------------------------------------
      private void installToSideOfCurve(CRevProductInstaller productInstaller, ref bool continueInstall)
      {
         // Install in side of curve
         CRevProductInstallTarget target = null;

         // Air terminal
         CRevAirTerminal airTerminal = null;
         // Air terminals and sprinklers are handled; any other product leaves continueInstall
         // unchanged.
         CRevProductInstaller installer = null;
         airTerminal = m_product as CRevAirTerminal;
         // installSideOfDuct is true only while promptToInstall runs, then reset so later
         // placements use the normal mode; continueInstall is then cleared.
         if (airTerminal != null)
         {
            airTerminal.installSideOfDuct = true;
            productInstaller.promptToInstall();
            airTerminal.installSideOfDuct = false;
            continueInstall = false;
            GC.KeepAlive(this);
            return;
         }

         // Sprinkler
         CRevSprinkler sprinkler = null;
         // continueInstall becomes true only when a pipe curve was picked; a cancelled or
         // non-curve pick leaves it false.
         sprinkler = m_product as CRevSprinkler;
         if (sprinkler != null)
         {
            continueInstall = false;
            // A fresh installer is created for the side-of-curve placement, with onInstancePlaced
            // attached so the new instance is recorded and configured.
            target = CRevProductInstallTarget.pickTarget(m_uiDocument, sprinkler.targetElementFilter(), true, CRevString.localStr(63630, "Pick a point for the sprinkler on a pipe."));
            if (target != null && (bool)target.targetCurve)
            {
               continueInstall = true;
               installer = new CRevProductInstaller(m_uiDocument, m_product);
               installer.onNewInstanceAdded = onInstancePlaced;
               installer.installNextToPipe(target, CRevProductInstallationType.SideOfCurve);
            }
         }
         GC.KeepAlive(this);
         return;
      }
      //------------------------------------------------------------------
      private List<Element> installAngledComponent(
         CRevPlacementMode installationMode,
         CRevDetailedElement targetElement,
         ref bool continueInstall)
      {
         // Install angled component
         List<Element> installed = new List<Element>();
         // Returns an empty list and leaves continueInstall unchanged unless the product is a
         // component flagged as angled.
         CRevComponent component = null;
         component = m_product as CRevComponent;

         CRevAngledComponentInstaller productInstaller = null;
         CRevSelection selector = null;
         CRevFittingAngleFilterRule angleRule = null;
         Element ductFitting = null;

         if ((component != null) && component.isAngledComponent)
         {
            productInstaller = new CRevAngledComponentInstaller(m_uiDocument, m_product);
            productInstaller.onNewInstanceAdded = onInstancePlaced;
            // The selector is disposed at the end of the using block, after all replacements are
            // done.
            using (selector = new CRevSelection(m_uiDocument, CRevString.localStr(22638, "Select a bend to replace.")))
            {
               // Plain bends restrict selection to duct fittings; isolation and dynamic bends to
               // pipe fittings with the angle condition below; other part classes add no category
               // rule.
               switch (component.classification.partClassId)
               {
                  case QPDPartClass.PartClassBend:
                     selector.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_DuctFitting));
                     break;
                  case QPDPartClass.PartClassIsolationBend:
                  case QPDPartClass.PartClassDynamicBend:
                     selector.filter.addRule(new CRevCategoryFilterRule(BuiltInCategory.OST_PipeFitting));
                     angleRule = new CRevFittingAngleFilterRule();
                     angleRule.addCondition(90, 0, AngleToleranceDirection.Negative);
                     selector.filter.addRule(angleRule);
                     break;
               }
               // Every selection, whatever the class, is also limited to elbow fittings.
               selector.filter.addRule(new CRevFittingTypeFilterRule(PartType.Elbow));
               // A given targetElement is replaced directly on the first pass; later passes prompt
               // the user, because targetElement is cleared at the end of each pass.
               while (true)
               {
                  bool noPick = false;
                  ductFitting = null;
                  // The explicit bool conversion of targetElement decides between direct
                  // replacement and prompting.
                  if ((bool)targetElement)
                  {
                     ductFitting = productInstaller.replaceProduct((CRevProductElement)targetElement);
                  }
                  else
                  {
                     ductFitting = productInstaller.promptToreplaceProduct(selector, ref noPick);
                  }
                  if (ductFitting != null)
                  {
                     installed.Add(ductFitting);
                  }
                  // Stop, if there is no more target to select.
                  if (noPick)
                  {
                     // noPick is set only by the prompting path, so a direct replacement never
                     // ends the loop here.
                     break;
                  }
                  // Auto and Smart modes replace a single fitting per call and ask the caller to
                  // continue.
                  if ((installationMode == CRevPlacementMode.Auto) ||
                      installationMode == CRevPlacementMode.Smart)
                  {
                     continueInstall = true;
                     break;
                  }
                  targetElement = null;
               }
            }
         }

         GC.KeepAlive(this);
         return installed;
      }
      //------------------------------------------------------------------
      private void restartTransaction(TransactionGroup trg)
      {// Set new transaction group and start
         // Rolling back the group discards everything done inside it; the same group is then
         // started again for the next attempt.
         trg.RollBack();
         trg.Start();
         // A family symbol loaded inside the rolled-back group is no longer valid, so it is
         // cleared and the copy kept by saveLoadedFamilySymbol is restored if that one is still
         // valid.
         if (m_product != null && m_product.familySymbol != null && !m_product.familySymbol.IsValidObject)
         {// Family symbol is deleted when rollback transaction: set null and restore
            m_product.familySymbol = null;
            restoreLoadedFamilySymbolOnDemand();
         }
      }
      //------------------------------------------------------------------
      private void cancelInstallation(List<Element> elements)
      {// Cancel installation. Delete installed element and insulations
         // A null or empty list is a no-op.
         if (elements == null || elements.Count == 0)
         {
            GC.KeepAlive(this);
            return;
         }
         Element ele = null;

         List<ElementId> elementIds = new List<ElementId>();
         foreach (Element e in elements)
         {
            ele = e;
            // Elements already deleted or otherwise invalid are skipped, so only valid ids reach
            // the single Delete call.
            if (ele.IsValidObject)
            {
               elementIds.Add(ele.Id);
            }
         }
         m_document.Delete(elementIds);
         GC.KeepAlive(this);
      }
      //------------------------------------------------------------------
      private void initAttachedProducts()
      {
         // With a reference instance, the attachment comes from the instance hosted on it; without
         // one, the product's default attachment is used.
         IElementProvider provider = null;
         ProductAttachmentBundleProvider<IRevProductFamily, CRevAttachedProduct> bundleProvider = null;
         if ((bool)m_prManager.referenceInstance)
         {
            provider = new SingleElementProvider(m_document, m_prManager.referenceInstance.ElemID);
            bundleProvider = new ProductAttachmentBundleProvider<IRevProductFamily, CRevAttachedProduct>(provider, ElementAttachmentRole.Host);
            // Only the first attached element of the bundle is examined.
            ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct> productAttachmentBundle = bundleProvider.FindBundleByHost(m_prManager.referenceInstance.ElemID);
            if (productAttachmentBundle != null && productAttachmentBundle.AttachedElements.Count > 0)
            {
               var instance = productAttachmentBundle.AttachedElements[0].Instance;
               var ele = new CRevElement(instance);
               using (ele)
               {
                  // Because && binds tighter than ||, three host and attachment pairs are
                  // accepted: electrical device with outlet, damper with resizable damper and duct
                  // fan with resizable part; any other pair leaves m_attachedProduct as it was.
                  if (m_prManager.referenceInstance.isElectricalDevice() && ele.PartTypeQpd == QPDPartType.PartTypeOutlet ||
                      m_prManager.referenceInstance.PartTypeQpd == QPDPartType.PartTypeDamper && ele.PartTypeQpd == QPDPartType.PartTypeDamperResizable ||
                      m_prManager.referenceInstance.PartTypeQpd == QPDPartType.PartTypeFanDuct && ele.PartTypeQpd == QPDPartType.PartTypeResizable)
                  {
                     // The product's attachedProductClass is set from the new attachment's part
                     // class, so both stay in step.
                     m_attachedProduct = CRevAttachedProduct.create(instance);
                     // Initialize host class of installed product to its attachment
                     m_product.attachedProductClass = (int)m_attachedProduct.productFamily.classification.partClassId;
                  }
               }
               
            }
         }
         else
         {
            // Select default attachement
            m_attachedProduct = CRevProductUtils.findDefaultAttahment(m_document, m_product, 0);
         }
         GC.KeepAlive(this);
      }
      //------------------------------------------------------------------
      private void interruptRevit(bool sendEscToRevit)
      {
         // Passed to the toolbar view model as a callback; focus always returns to Revit, and Esc
         // is sent only on request after userEscape is reset to false.
         CRevUtil.setFocusToRevit();
         if (sendEscToRevit)
         {
            userEscape = false;
            CRevUtil.sendEscToRevit();
         }

         GC.KeepAlive(this);
         return;
      }
      //------------------------------------------------------------------
      private bool userEscape { get; set; }
      //--------------------------------------------------------------
      private void toolbarKeyDownAction(System.Windows.Input.Key key)
      {
         // Only Escape is handled; every other key does nothing.
         const bool visible = true;

         // Route the esc button press to Revit
         if (key == System.Windows.Input.Key.Escape)
         {
            // Escape is swallowed while the finish panel is visible but finishing is disabled;
            // otherwise it is forwarded to Revit.
            if (m_toolbarVM.finishPanel.IsVisible == visible && !m_toolbarVM.finishPanel.finishEnabled)
            {
               GC.KeepAlive(this);
               return;
            }
            CRevUtil.setFocusToRevit();
            CRevUtil.sendEscToRevit();
         }
         GC.KeepAlive(this);
      }
      //--------------------------------------------------------------
      private ICollection<ServiceInfo> createServices()
      {
         // The list holds a single service, the array-layout suggestion, served by
         // suggestArrayLayout and guarded by canSuggestArrayLayout.
         List<ServiceInfo> list = null;
         list = new List<ServiceInfo>();
         list.Add(new ServiceInfo(ServiceNames.SuggestInstallArrayLayout, new RelayService<RequestArrayLayoutData, ArrayLayoutData, RequestArrayLayoutData>(
            suggestArrayLayout, canSuggestArrayLayout)));
         GC.KeepAlive(this);
         ICollection<ServiceInfo> result = list;
         return result;
      }
      //------------------------------------------------------------------
      private bool getPropertyValue(string paramName, out int value)
      {
         // The first simple property item whose property is an integer parameter property with
         // exactly this name wins; value is 0 when none matches and false is returned.
         CRevToolbarSimplePropertyItemVM item = null;
         CRevProductParameterProperty<int> property = null;
         string name = null;
         value = 0;

         foreach (VMBase prop in m_toolbarVM.propertyItems)
         {
            if (prop == null)
               continue;

            item = prop as CRevToolbarSimplePropertyItemVM;
            if (item == null)
            {
               continue;
            }

            CRevProductPropertyBase prodProp = item.property;
            if (prodProp == null)
            {
               continue;
            }

            property = prodProp as CRevProductParameterProperty<int>;
            if (property == null)
            {
               continue;
            }    

            name = property.paramName;
            if (string.IsNullOrEmpty(name))
            {
               continue;
            }

            if (name != paramName)
            {
               continue;
            }

            // synchToModel runs before reading so the returned value matches what the toolbar
            // currently shows.
            item.synchToModel();
            value = property.value;

            GC.KeepAlive(this);
            return true;
         }

         GC.KeepAlive(this);
         return false;
      }
      //------------------------------------------------------------------
      private bool getPropertyValue(CSharedParamId paramId, out int value)
      {
         // Same lookup as the name-based overload, matched on the shared parameter id instead;
         // properties without a name are not skipped here.
         CRevToolbarSimplePropertyItemVM item = null;
         CRevProductParameterProperty<int> property = null;
         value = 0;

         foreach (VMBase prop in m_toolbarVM.propertyItems)
         {
            if (prop == null)
               continue;

            item = prop as CRevToolbarSimplePropertyItemVM;
            if (item == null)
            {
               continue;
            }

            CRevProductPropertyBase prodProp = item.property;
            if (prodProp == null)
            {
               continue;
            }

            property = prodProp as CRevProductParameterProperty<int>;
            if (property == null)
            {
               continue;
            }          

            if (property.sharedParam != paramId)
            {
               continue;
            }


            // The matching item is synchronised before its value is read, and the search stops at
            // the first match.
            item.synchToModel();
            value = property.value;

            GC.KeepAlive(this);
            return true;
         }
         GC.KeepAlive(this);
         return false;
      }
      //------------------------------------------------------------------
      private bool getPropertyValue(string paramName, out double value)
      {
         // Double counterpart of the name-based lookup; only CRevProductDoubleParameterProperty
         // items match, and NaN stays in value when nothing is found.
         CRevToolbarSimplePropertyItemVM item = null;
         CRevProductDoubleParameterProperty property = null;
         string name = null;
         value = double.NaN;

         foreach (VMBase prop in m_toolbarVM.propertyItems)
         {
            if (prop == null)
               continue;

            item = prop as CRevToolbarSimplePropertyItemVM;
            if (item == null)
            {
               continue;
            }

            CRevProductPropertyBase prodProp = item.property;
            if (prodProp == null)
            {
               continue;
            }

            property = prodProp as CRevProductDoubleParameterProperty;
            if (property == null)
            {
               continue;
            }

            name = property.paramName;
            if (string.IsNullOrEmpty(name))
            {
               continue;
            }

            if (name != paramName)
            {
               continue;
            }

            item.synchToModel();
            // The value returned is revitUnitValue, not the value shown in the toolbar field.
            value = property.revitUnitValue;

            GC.KeepAlive(this);
            return true;
         }

         GC.KeepAlive(this);
         return false;
      }
      //------------------------------------------------------------------
      private bool getPropertyValue(CSharedParamId paramId, out double value)
      {
         // Double lookup by shared parameter id; returns false with NaN when no item matches.
         CRevToolbarSimplePropertyItemVM item = null;
         CRevProductDoubleParameterProperty property = null;
         value = double.NaN;

         foreach (VMBase prop in m_toolbarVM.propertyItems)
         {
            if (prop == null)
               continue;

            item = prop as CRevToolbarSimplePropertyItemVM;
            if (item == null)
            {
               continue;
            }

            CRevProductPropertyBase prodProp = item.property;
            if (prodProp == null)
            {
               continue;
            }

            property = prodProp as CRevProductDoubleParameterProperty;
            if (property == null)
            {
               continue;
            }

            if (property.sharedParam != paramId)
            {
               continue;
            }


            // Synchronises the matched item, then returns its revitUnitValue.
            item.synchToModel();
            value = property.revitUnitValue;

            GC.KeepAlive(this);
            return true;
         }
         GC.KeepAlive(this);
         return false;
      }
      //--------------------------------------------------------------
      private void saveLoadedFamilySymbol()
      {
         // A null product or symbol keeps whatever was saved before, so
         // restoreLoadedFamilySymbolOnDemand can still fall back to it.
         if (m_product != null && m_product.familySymbol != null)
         {
            m_originalLoadedFamilySymbol = m_product.familySymbol;
         }
         GC.KeepAlive(this);
      }
      //--------------------------------------------------------------
      private void restoreLoadedFamilySymbolOnDemand()
      {
         const bool valid = true;
         // Restores only when the product has lost its symbol and the saved one is still a valid
         // object; a valid current symbol is never replaced.
         if (m_product != null && m_product.familySymbol == null &&
             m_originalLoadedFamilySymbol != null && m_originalLoadedFamilySymbol.IsValidObject == valid)
         {// Restore family symbol if needed
            m_product.familySymbol = m_originalLoadedFamilySymbol;
         }
         GC.KeepAlive(this);
      }
      // ------------------------------------------------------------------
      private WorksetId worksetOfInstalled()
      {
         // Returns the workset of the first recorded element that still exists and is valid, or
         // null when there is none.
         Element ele = null;
         foreach (ElementId eleId in installedElementIds)
         {
            ele = m_document.GetElement(eleId);
            if (ele != null && ele.IsValidObject)
            {
               WorksetId res = ele.WorksetId;
               GC.KeepAlive(this);
               return res;
            }
         }
         GC.KeepAlive(this);
         return null;
      }
      //--------------------------------------------------------------
      #endregion Private methods
   }
}
