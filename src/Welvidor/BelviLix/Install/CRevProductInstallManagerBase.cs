/*
 * Serves as the common base for product installers that act on a Revit document. Each derived
 * installer supplies installProduct. This base tracks the installed element ids and can create
 * attached products on a set of host instances. The protected fields hold the document, a
 * UIDocument built from it, the product and the manager, and the attached product that
 * createAttachedInstances reads.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Welvidor.BelviLix.Install
{
	/// <summary>
	/// Объект управления установкой продукта - предок
	/// </summary>
	abstract partial class CRevProductInstallManagerBase
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="document"></param>
		public CRevProductInstallManagerBase(Autodesk.Revit.DB.Document document)
		{
			m_document = document;
			m_uiDocument = new Autodesk.Revit.UI.UIDocument(m_document);
			m_installedIds = new List<ElementId>();
			m_allInstalledIds = new List<ElementId>();
		}



		/// <summary>
		/// Установить продукт - фактически выполнит все необходимые действия для тип установки
		/// Разные установщик будут выполнять разные операции
		/// </summary>
		/// <param name="prManager"></param>
		/// <param name="installationMethod"></param>
		/// <returns></returns>
		abstract public CRevInstallationResult installProduct(CRevProductManager prManager, CRevInstallationMethod installationMethod);



		/// <summary>
		///  Вернуть установленные элементы
		/// </summary>
		public List<ElementId> allInstalledElementIds
		{
			get
			{
				return (m_allInstalledIds);
			}
		}



		/// <summary>
		/// Вернуть установленные элементы - только корректные
		/// </summary>
		protected List<ElementId> installedElementIds
		{
			get
			{
				if (m_installedIds == null)
					throw new ArgumentNullException("m_installedIds is null");

				List<ElementId> tmp = new List<ElementId>();

				foreach (ElementId id in m_installedIds)
				{
					// Ids whose elements are no longer valid in the document are dropped; for
					// example, three stored ids with one deleted element leave a list of two.
					if (CRevDocument.isValidElement(m_document, id) == true)
						tmp.Add(id);
				}

				// The getter prunes the stored list: the filtered list replaces the old one, so
				// earlier references to the old list no longer match it.
				m_installedIds = tmp;
				return (m_installedIds);
			}
			set
			{
				m_installedIds = value;
			}
		}



		/// <summary>
		/// Создать присоединенные изделия
		/// </summary>
		/// <param name="hostProduct"></param>
		/// <param name="hostIds"></param>
		/// <param name="attachedProductIds"></param>
		/// <returns></returns>
		protected CRevOperationResult createAttachedInstances(CRevProduct hostProduct, List<ElementId> hostIds, ref List<ElementId> attachedProductIds)
		{
			CRevOperationResult result = null;
			Autodesk.Revit.UI.UIDocument uidoc = null;
			CRevTransaction transaction;
			CRevProduct attachedProduct = null;
			uidoc = null;
			Tuple<ElementId, ElementId> idpair;
			FamilyInstance attached;
			ElementId hostId;
			CRevProductInstaller installer = null;
			hostId = null;
			attached = null;
			idpair = null;
			transaction = null;

			if (hostProduct == null || hostIds == null || attachedProductIds == null)
				throw new ArgumentNullException("param is null");

			result = new CRevOperationResult();

			// The attached product's size variant is resolved against the host product only when
			// none is active yet; on failure setActiveVariant fills result, which is then
			// returned.
			if (m_attachedProduct.productFamily.sizeData.activeVariant == null)
			{
				if (m_attachedProduct.setActiveVariant(hostProduct, ref result) == false)
				{
					GC.KeepAlive(this);
					return (result);
				}
			}

			attachedProduct = m_attachedProduct.productFamily.sizeData.activeVariant as CRevProduct;
			if (attachedProduct == null)
			{
				result.addResultMessage(CRevString.localStr(70336, "Attached product size not found."), -1, CRevResultMessage.ResultType.Error);
				GC.KeepAlive(this);
				return (result);
			}

			using (uidoc = new Autodesk.Revit.UI.UIDocument(m_document))
			{
				installer = new CRevProductInstaller(uidoc);

				foreach (ElementId id in hostIds)
				{
					hostId = id;
					attached = m_document.GetElement(hostId) as FamilyInstance;
					// Ids that do not resolve to a valid FamilyInstance are skipped without a
					// message.
					if (attached == null || attached.IsValidObject == false)
						continue;

					result = installer.installAttachedProduct(m_attachedProduct, attached);
					// Installation stops at the first failing host; ids of attached products
					// created for earlier hosts remain in attachedProductIds.
					if (result.isOverallSuccess == false)
					{
						GC.KeepAlive(this);
						return (result);
					}
					else
					{
						//ElementId -> 1.Host Product; 2.Attached Product
						idpair = result.lastResultMessage.reference as Tuple<ElementId, ElementId>;
						if (idpair != null)
						{
							attachedProductIds.Add(idpair.Item2);
						}
					}
				}
				// result holds the outcome of the last installer call, or the fresh result when no
				// host was processed.
				if (!result.isOverallSuccess)
					return result;

				// The parameter updates and object-id updates for all attached instances share the
				// one transaction created here.
				using (transaction = new CRevTransaction(m_document, "Update parameters"))
				{
					updateAdditionalUserParameters(attachedProduct, attachedProductIds, transaction);
					updateObjectIds(attachedProduct, attachedProductIds, transaction);
				}
			}

			return (result);
		}



		protected Autodesk.Revit.DB.Document m_document;
		protected Autodesk.Revit.UI.UIDocument m_uiDocument;
		protected CRevProduct m_product;
		protected CRevProductManager m_prManager;
		protected List<ElementId> m_installedIds;
		protected List<ElementId> m_allInstalledIds;
		protected CRevAttachedProduct m_attachedProduct;
	};
}
