/*
 * Asks Revit to let the user place instances of an element type, then reports the ids of the
 * family instances added meanwhile to a callback from the caller. postRequest registers a
 * CRevUpdater with an add trigger for FamilyInstance elements in the type's category, stores the
 * callback and subscribes to the application's Idling event, and only then posts the placement
 * request. On the first Idling event, handleEvent unsubscribes, unregisters the updater and passes
 * the updater's addedElementIds to the callback, so the callback runs once per postRequest.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Welvidor.BelviLix
{
	/// <summary>
	/// Объект пост-запроса на размещение семейств
	/// </summary>
	public class CRevPostRequestForElementTypePlacement
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="uiDoc"></param>
		public CRevPostRequestForElementTypePlacement(Autodesk.Revit.UI.UIDocument uiDoc)
		{
			UpdaterId updater = null;

			m_uiDoc = uiDoc;
			Guid updaterGuid = new Guid("FBFB46B2-4C96-42d4-97C1-D1B423A9A565");
			// The updater id combines the active add-in id with a fixed GUID, so every instance of
			// this class uses the same updater identity within that add-in.
			updater = new UpdaterId(m_uiDoc.Application.ActiveAddInId, updaterGuid);
			m_dModelUpdater = new CRevUpdater(updater);
		}



		/// <summary>
		/// Направить запрос на поиск вставляемых элементов
		/// </summary>
		/// <param name="elementType"></param>
		/// <param name="addedElements"></param>
		public void postRequest(ElementType elementType, Action<List<ElementId>> addedElements)
		{
			ElementClassFilter efamilyInstanceFilter = null;
			ElementCategoryFilter efamilyCategoryFilter = null;
			LogicalAndFilter filter = null;
			efamilyInstanceFilter = null;
			efamilyCategoryFilter = null;
			filter = null;

			efamilyCategoryFilter = new ElementCategoryFilter(elementType.Category.Id);
			efamilyInstanceFilter = new ElementClassFilter(typeof(FamilyInstance));
			filter = new LogicalAndFilter(efamilyCategoryFilter, efamilyInstanceFilter);

			m_dModelUpdater.registerUpdater(m_uiDoc.Document);
			m_dModelUpdater.addTrigger(filter, CRevUpdater.CRevChangeTypeFlag.addChange);
			m_postOperation = addedElements;
			registerIdlingEvent();
			m_uiDoc.PostRequestForElementTypePlacement(elementType);
			GC.KeepAlive(this);
		}



		private void registerIdlingEvent()
		{
			m_uiDoc.Application.Idling += new EventHandler<IdlingEventArgs>(handleEvent);
			GC.KeepAlive(this);
		}



		private void handleEvent(object sender, IdlingEventArgs e)
		{
			// Removing a newly created delegate works because delegates to the same method on the
			// same target compare equal.
			m_uiDoc.Application.Idling -= new EventHandler<IdlingEventArgs>(handleEvent);

			if (m_dModelUpdater != null)
			{
				UpdaterRegistry.UnregisterUpdater(m_dModelUpdater.GetUpdaterId());
				m_postOperation(m_dModelUpdater.addedElementIds);
			}
			GC.KeepAlive(this);
		}



		private Autodesk.Revit.UI.UIDocument m_uiDoc;
		private CRevUpdater m_dModelUpdater;
		private Action<List<ElementId>> m_postOperation;
	}
}
