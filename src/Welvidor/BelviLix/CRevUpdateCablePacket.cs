using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.UI;

using Welvidor;
using Welvidor.RevitCommonUtils;
using Welvidor.RevitAPI.Element;
using Welvidor.RevitAPI;

using Welvidor.BelviLix;

using Welvidor.BelviLix.Common;
using Welvidor.BelviLix.Common.Element;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Represents CRevUpdateCablePacket
	/// </summary>
	public class CRevUpdateCablePacket : IDisposable
	{
		#region Private fields
		private List<Element> m_preselectedElementList;
		private int m_range;

		private UIDocument					m_uiDocument;
		private Document					m_document;

		private List<long>					m_updatedConduitPartElementIds;
		
		private CRevOperationResult			m_operationResult;

		private bool						m_updateCables;
		private bool						m_updateCircuits;
		private List<long>					m_circuitIds;
		private List<long>					m_circuitIdsForLengthsToBeCleared;
		private bool						m_useAsSeparateCommand;
		/// <summary>
		/// Caches the edit-permission result per element id, so each element is checked and
		/// reported at most once per run.
		/// </summary>
		private Dictionary<ElementId, bool>	m_elementsIsPermission;
		#endregion

		#region Public properties
		/// <summary>
		/// Add preselected elements
		/// </summary>
		public List<Element> preselectedElementList
		{
			get { return this.m_preselectedElementList; }
			set { this.m_preselectedElementList = value; }
		}

		/// <summary>
		/// Gets or sets range
		/// </summary>
		public int range
		{
			get { return this.m_range; }
			set { this.m_range = value; }
		}

		/// <summary>
		/// Gets operation result
		/// This property should be called after executing method:updateCablePacket
		/// </summary>
		public CRevOperationResult operationResult
		{
			get	{ return m_operationResult; }
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Check authority to modify the element
		/// </summary>
		/// <param name="elem"></param>
		/// <param name="elemId"></param>
		/// <returns></returns>
		private bool isPermission(Element elem, ElementId elemId)
		{
			bool retVal = true;
			
			// With both arguments null, no check is made and the result is true.
			if (elem != null || (elem == null && elemId != null))
			{
				if (elem != null && elemId == null)
				{
					elemId = elem.Id;
				}

				// On a cache miss the permission is checked; a denial adds one error message to
				// the operation result, then is cached so the same element is not reported again.
				if (elemId != null && !m_elementsIsPermission.TryGetValue(elemId, out retVal))
				{
					retVal = ElementBase.PermissionToEditElement(m_document, elemId);
					if (!retVal)
					{
						if (elem == null)
						{
							// The element is fetched only for the error message when just the id
							// was given.
							elem = m_document.GetElement(elemId);
						}

						m_operationResult.addResultMessage(CRevString.localStr(62734, "No permission to update the element"),
															62734, CRevResultMessage.ResultType.Error, elem);
					}

					m_elementsIsPermission.Add(elemId, retVal);
				}
			}

			GC.KeepAlive(this);

			return retVal;
		}

		/// <summary>
		/// Check authority to modify the element
		/// </summary>
		/// <param name="elemId"></param>
		/// <returns></returns>
		private bool isPermission(ElementId elemId)
		{
			bool retVal = isPermission(null, elemId);
			return retVal;
		}

		/// <summary>
		/// Check authority to modify the element
		/// </summary>
		/// <param name="elem"></param>
		/// <returns></returns>
		private bool isPermission(Element elem)
		{
			bool retVal = isPermission(elem, null);
			return retVal;
		}
		#endregion

		#region Dispose related methods
		private void releaseResources()
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				releaseResources();
			}
		}

		/// <summary>
		/// Implements <see cref="IDisposable"></see> interface.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}
		#endregion
	}
}
