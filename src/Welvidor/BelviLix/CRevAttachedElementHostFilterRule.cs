/*
 * Filter rule that accepts a host element when at least one product attached to it belongs to one
 * of the configured part classes. On first use it builds an attachment-bundle provider over
 * non-type family instances of the host category in the element's document, and caches it. It then
 * looks up the bundle for the element's id and checks each attached instance against the
 * part-class conditions.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Product;
using Welvidor.BelviLix.Interfaces;
using Welvidor.RevitAPI.Element.Providers;


namespace Welvidor.BelviLix
{
	public class CRevAttachedElementHostFilterRule : CRevPartClassFilterRule
	{
		/// <summary>
		/// Null until the first element check. It is then built once from the document of that
		/// element and reused for every later call.
		/// </summary>
		protected ProductAttachmentBundleProvider<IRevProductFamily, CRevAttachedProduct> m_attachmentProvider;
		protected BuiltInCategory m_hostCategory;

		public CRevAttachedElementHostFilterRule(BuiltInCategory hostCategory, List<int> attachedPartClasses)
			: base(attachedPartClasses)
		{
			m_hostCategory = hostCategory;
			m_attachmentProvider = null;
		}


		public CRevAttachedElementHostFilterRule(BuiltInCategory hostCategory, int attachedPartClass)
			: base(attachedPartClass)
		{
			m_hostCategory = hostCategory;
			m_attachmentProvider = null;
		}


		protected override bool checkElementMatch(CRevElement revElem)
		{
			// With no part classes configured, every element passes without the provider being
			// built.
			if (m_ruleConditions.Count == 0)
			{
				GC.KeepAlive(this);
				return true;
			}
			if (null == m_attachmentProvider)
			{
				ElementCategoryFilter catFilter = new ElementCategoryFilter(m_hostCategory);
				DocumentElementsProvider provider = new DocumentElementsProvider(revElem.element.Document);
				provider.WhereElementIsNotElementType()
						.OfClass(typeof(FamilyInstance))
						.WherePasses(catFilter);

				m_attachmentProvider = new ProductAttachmentBundleProvider<IRevProductFamily, CRevAttachedProduct>(provider,
																											ElementAttachmentRole.Attachment);
			}
			ProductAttachmentBundle<IRevProductFamily, CRevAttachedProduct> bundle = m_attachmentProvider.FindBundleByHost(revElem.ElemID);
			if (null != bundle)
			{
				// Any attached instance matching any one part class is enough to accept the host.
				// An element with no bundle, or with no matching attachment, is rejected.
				foreach (ProductInstance<FamilyInstance, CRevAttachedProduct> instance in bundle.AttachedElements)
				{
					// The wrapper is disposed after each attachment is checked, including when the
					// method returns early from inside the loop.
					using (CRevElement revAttachment = new CRevElement(instance.Instance))
					{
						foreach (int partClass in m_ruleConditions)
						{
							if (checkParameterFilter(revAttachment, partClass) == false)
							{
								continue;
							}
							GC.KeepAlive(this);
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
