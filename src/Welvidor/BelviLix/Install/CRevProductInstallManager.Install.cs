using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Interop.Utils;
using Welvidor.BelviLix.ViewModels;

namespace Welvidor.BelviLix.Install
{
   partial class CRevProductInstallManager
   {
      /// <summary>
      /// Installs the active product of the manager's active source: shows the toolbar and
      /// places instances in the toolbar's placement mode, inside one transaction group, until
      /// the toolbar is finished or the user escapes. Attachments are created on the placed
      /// instances. Cancel rolls everything back. Returns how the toolbar was left.
      /// </summary>
      public override CRevInstallationResult installProduct(CRevProductManager prManager, CRevInstallationMethod installationMethod)
      {
         m_prManager = prManager;
         m_product = prManager.activeSource?.activeProduct?.sizeData?.activeVariant as CRevProduct;
         if (m_product == null)
            return CRevInstallationResult.Cancel;

         installedElementIds = new List<ElementId>();
         saveLoadedFamilySymbol();
         using (m_propManager = new CRevProductPropertyManager(m_document, m_product))
         {
            m_propManager.referenceInstance = prManager.referenceInstance;
            initAttachedProducts();
            showToolbar(m_propManager);

            using (TransactionGroup group = new TransactionGroup(m_document, "Install product"))
            {
               group.Start();
               bool continueInstall = true;
               while (continueInstall && m_toolbarVM.result == CRevInstallationResult.Undefined)
               {
                  continueInstall = false;
                  userEscape = true;
                  restoreLoadedFamilySymbolOnDemand();
                  m_toolbarVM.fetchPropertiesValue(m_propManager);
                  if ((m_product.familySymbol == null || !m_product.familySymbol.IsValidObject) && !m_prManager.load(m_product))
                     break;

                  CRevProductInstaller installer = new CRevProductInstaller(m_uiDocument, m_product);
                  installer.onNewInstanceAdded = onInstancePlaced;
                  CRevComponent component = m_product as CRevComponent;
                  switch (m_toolbarVM.placementMode)
                  {
                     case CRevPlacementMode.EndOfDuct:
                        installToEndOfCurve(installer);
                        break;
                     case CRevPlacementMode.SideOfDuct:
                        installToSideOfCurve(installer, ref continueInstall);
                        break;
                     default:
                        if (component != null && component.isAngledComponent)
                           installAngledComponent(m_toolbarVM.placementMode, m_prManager.referenceInstance, ref continueInstall);
                        else
                           installer.promptToInstall();
                        break;
                  }
                  // An escape sent by the toolbar (a changed mode or a finish) goes round again;
                  // the user's own escape ends the installation.
                  if (!userEscape)
                     continueInstall = true;
               }
               if (m_toolbarVM.result == CRevInstallationResult.Undefined)
                  m_toolbarVM.result = CRevInstallationResult.Exit;

               if (m_toolbarVM.result == CRevInstallationResult.Cancel)
               {
                  group.RollBack();
               }
               else
               {
                  List<ElementId> placed = installedElementIds;
                  if (m_attachedProduct != null && placed.Count > 0)
                  {
                     List<ElementId> attachedIds = new List<ElementId>();
                     createAttachedInstances(m_product, placed, ref attachedIds);
                     m_allInstalledIds.AddRange(attachedIds);
                  }
                  m_allInstalledIds.AddRange(placed);
                  group.Assimilate();
               }
            }
            closeToolbarWindow();
         }
         m_propManager = null;
         return m_toolbarVM.result;
      }

      /// <summary>
      /// A toolbar value changed: the property takes it, and a real-time property is written to
      /// the instances placed so far.
      /// </summary>
      private void updatePropertyValue(CRevToolbarSimplePropertyItemVM item)
      {
         if (item == null || item.property == null || !item.isValid)
            return;
         item.synchToModel();
         if (item.property.updateMode != PropertyUpdateMode.RealTime || item.property.isUIPropertyOnly || installedElementIds.Count == 0)
            return;
         using (Transaction transaction = new Transaction(m_document, "Update property"))
         {
            transaction.Start();
            foreach (ElementId id in installedElementIds)
               item.property.applyToElement(m_document.GetElement(id));
            transaction.Commit();
         }
      }

      /// <summary>
      /// The attached product button: the default attachment of the given part class becomes the
      /// attachment and its properties are shown in the toolbar.
      /// </summary>
      private void attachedProductSelection(int attachedProductClass)
      {
         CRevAttachedProduct attached = CRevProductUtils.findDefaultAttahment(m_document, m_product, attachedProductClass);
         if (attached == null)
            return;
         m_attachedProduct = attached;
         m_product.attachedProductClass = attachedProductClass;
         m_toolbarVM.setAttachedProductProperties(m_document, m_attachedProduct);
      }

      /// <summary>
      /// Suggests an array layout: the requested counts, at least one product along each side.
      /// </summary>
      private ArrayLayoutData suggestArrayLayout(RequestArrayLayoutData request)
      {
         ArrayLayoutData layout = new ArrayLayoutData();
         layout.countX = System.Math.Max(1, request.countX);
         layout.countY = System.Math.Max(1, request.countY);
         return layout;
      }

      private bool canSuggestArrayLayout(RequestArrayLayoutData request)
      {
         return request != null && m_product != null;
      }
   }
}
