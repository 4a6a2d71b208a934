/*
 * Revit updater that fires when family instances of the product's category, or elements of the
 * product's tag category, are added. registerUpdater builds its trigger from m_productData, so the
 * product data must already carry a family symbol and a tag category when it is called.
 * addedProductElements hands out the list of added elements after removing any that Revit has
 * invalidated. isElementTagged reports whether any tag in the document points at a given element.
 * Both constructors store the product data and create an empty list, and only the second sets the
 * listen-once flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;

using Welvidor;
using Welvidor.RevitAPI.Element;

namespace Welvidor.BelviLix
{
	public class CRevProductUpdater : CRevUpdater
	{
		public delegate void newInstanceAddedDelegate(Element element);

		public newInstanceAddedDelegate newInstanceDelegate;

		private List<Element> m_addedProductList;

		private CRevProduct m_productData;

		/// <summary>
		/// Set only through the second constructor; the first constructor leaves it false.
		/// </summary>
		private bool m_listenOnlyOnce;

		public List<Element> addedProductElements
		{
			get
			{
				Element element = null;
				// Iterates from the end so that removing an entry during the walk does not skip
				// the one after it.
				for (int index = m_addedProductList.Count; index > 0; index--)
				{
					element = m_addedProductList[index - 1];
					if (!element.IsValidObject)
					{
						m_addedProductList.Remove(element);
						continue;
					}
					ElementId id;
					try
					{
						id = element.Id;
					}
					catch (Autodesk.Revit.Exceptions.InvalidObjectException)
					{
						m_addedProductList.Remove(element);
					}
				}
				GC.KeepAlive(this);
				return m_addedProductList;
			}
		}

		public CRevProductUpdater(UpdaterId uId, CRevProduct productData)
			: base(uId)
		{
			// If initialization throws, the finally block disposes the base before the exception
			// leaves the constructor.
			bool constructed = false;
			try
			{
				m_productData = productData;
				m_listenOnlyOnce = false;
				m_addedProductList = new List<Element>();
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		public CRevProductUpdater(UpdaterId uId, CRevProduct productData, [MarshalAs(UnmanagedType.U1)] bool listenOnlyOnce)
			: base(uId)
		{
			bool constructed = false;
			try
			{
				m_listenOnlyOnce = listenOnlyOnce;
				m_productData = productData;
				m_addedProductList = new List<Element>();
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		public override void registerUpdater()
		{
			base.registerUpdater();
			// The trigger matches elements that are both FamilyInstance and of the product's
			// category, or any element of the tag category, and it fires only on additions.
			using (ElementCategoryFilter categoryFilter = new ElementCategoryFilter(ElemId.GetCategoryValue(m_productData.familySymbol.Category.Id)))
			using (ElementClassFilter classFilter = new ElementClassFilter(typeof(FamilyInstance)))
			using (LogicalAndFilter productFilter = new LogicalAndFilter(categoryFilter, classFilter))
			using (ElementCategoryFilter tagFilter = new ElementCategoryFilter(m_productData.tagCategory))
			using (LogicalOrFilter triggerFilter = new LogicalOrFilter(productFilter, tagFilter))
			{
				addTrigger(triggerFilter, CRevChangeTypeFlag.addChange);
			}
		}

		public override string GetUpdaterName()
		{
			return "BelviLix for Revit product updater";
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected bool isElementTagged(Element elem)
		{
			if ((object)elem == null)
			{
				return false;
			}
			// Scans every element of the tag category, so the cost of each check grows with the
			// number of tags in the document.
			List<Element> tagElements = ElementIter.Elements(m_document, m_productData.tagCategory);
			if (tagElements != null)
			{
				foreach (Element tagElement in tagElements)
				{
					if ((object)tagElement == null)
					{
						continue;
					}
					IndependentTag tag = tagElement as IndependentTag;
					if ((object)tag == null)
					{
						continue;
					}
					// Only the first tagged local element is compared, so a tag with several hosts
					// matches only its first one.
					ElementId taggedId = tag.GetFirstTaggedLocalElementId();
					if (taggedId != null && taggedId == elem.Id)
					{
						GC.KeepAlive(this);
						return true;
					}
				}
			}
			return false;
		}
	}
}
