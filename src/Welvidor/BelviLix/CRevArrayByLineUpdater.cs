/*
 * Tracks the Revit elements added during an array-by-line installation and, when the operation
 * ends, either finalizes or removes them. Both postOperation and undoOperation first delete every
 * id in addedElementIds and then work on the products returned by addedProductElements, which
 * drops entries Revit no longer treats as valid before handing out the list. postOperation applies
 * the instance parameters and elevation from m_productData to each remaining product, then
 * releases the product data and the unmanaged grid. undoOperation deletes the products instead.
 * Dispose releases the grid through releaseGridInfo.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using Welvidor;

namespace Welvidor.BelviLix
{
	public class CRevArrayByLineUpdater : CRevUpdater
	{
		/// <summary>
		/// Products placed by the operation; entries whose elements became invalid are removed only
		/// when addedProductElements is read.
		/// </summary>
		private List<CRevDetailedElement> m_addedProductList;

		private CRevProduct m_productData;

		/// <summary>
		/// Unmanaged grid held by this updater and released through Module1.baan, either in
		/// postOperation or on disposal.
		/// </summary>
		private unsafe CMrvInstallationGrid* m_gridInfo;

		private UIDocument m_uiDoc;

		public List<CRevDetailedElement> addedProductElements
		{
			get
			{
				CRevDetailedElement element = null;
				// Walks backwards so removing the current entry does not shift the entries still
				// to be visited; with 3 entries, indices 2, 1 and 0 are checked in that order.
				for (int index = m_addedProductList.Count; index > 0; index--)
				{
					element = m_addedProductList[index - 1];
					if (!element.element.IsValidObject)
					{
						m_addedProductList.Remove(element);
						continue;
					}
					ElementId id;
					// Reading Id can still throw for an element that passed IsValidObject, and
					// such entries are removed as well.
					try
					{
						id = element.element.Id;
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

		public unsafe void postOperation()
		{
			CRevElement product = null;
			using (List<ElementId>.Enumerator enumerator = addedElementIds.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ElementId current = enumerator.Current;
					// Ids in addedElementIds are deleted first, so only the product elements are
					// left to finalize.
					m_document.Delete(current);
				}
			}
			using (List<CRevDetailedElement>.Enumerator enumerator2 = addedProductElements.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					product = enumerator2.Current;
					m_productData.setInstanceParameters(product);
					product.updateElevation();
				}
			}
			if (m_productData != null)
			{
				((IDisposable)m_productData)?.Dispose();
				m_productData = null;
			}
			if (m_gridInfo != null)
			{
				Module1.baan(m_gridInfo, 1u);
				// Nulling the pointer after release stops releaseGridInfo from passing it to
				// Module1.baan a second time on disposal.
				m_gridInfo = null;
			}
		}

		public void undoOperation()
		{
			CRevElement item = null;
			using (List<ElementId>.Enumerator enumerator = addedElementIds.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ElementId current = enumerator.Current;
					m_document.Delete(current);
				}
			}
			using (List<CRevDetailedElement>.Enumerator enumerator2 = addedProductElements.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					item = enumerator2.Current;
					// Undo deletes the product elements themselves rather than applying parameters
					// to them.
					m_document.Delete(item.ElemID);
				}
			}
			GC.KeepAlive(this);
		}

		public override string GetUpdaterName()
		{
			return "BelviLix for Revit array installation updater";
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Only an explicit dispose releases the grid, and the finally block disposes the base
			// class even if that release throws.
			if (disposing)
			{
				try
				{
					releaseGridInfo();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		private unsafe void releaseGridInfo()
		{
			if (m_gridInfo != null)
			{
				Module1.baan(m_gridInfo, 1u);
			}
			GC.KeepAlive(this);
		}
	}
}
