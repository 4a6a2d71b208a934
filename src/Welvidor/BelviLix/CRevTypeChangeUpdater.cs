/*
 * Revit updater that reacts when the type of mechanical equipment changes and refreshes connector
 * location parameters on parts of type 301 or 302. registerUpdater adds a trigger for changes of
 * the element-type parameter on the OST_MechanicalEquipment category and writes to the journal if
 * Revit rejects it. For each editable matching element, Execute narrows the document's virtual
 * data to mechanical equipment around the call to CRevRadiator.updateConnectorLocationParameters,
 * then restores support for all categories. It regenerates the document once at the end.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace Welvidor.BelviLix
{
	public class CRevTypeChangeUpdater : CRevUpdater
	{
		public CRevTypeChangeUpdater(UpdaterId updaterId)
			: base(updaterId)
		{
		}

		public override void registerUpdater(Document doc)
		{
			// A document without project information gets no trigger, and base registration is
			// skipped too.
			if ((object)doc.ProjectInformation == null)
			{
				GC.KeepAlive(this);
				return;
			}
			base.registerUpdater(doc);
			using (ElementCategoryFilter categoryFilter = new ElementCategoryFilter(BuiltInCategory.OST_MechanicalEquipment))
			{
				// The symbol-id parameter is read from ProjectInformation only to obtain its
				// change type; the trigger itself covers any mechanical equipment element.
				Parameter typeParameter = doc.ProjectInformation.get_Parameter(BuiltInParameter.SYMBOL_ID_PARAM);
				if ((object)typeParameter == null)
				{
					GC.KeepAlive(this);
					return;
				}
				try
				{
					// If Revit refuses the trigger, the message is journaled without display and
					// registration ends normally.
					UpdaterRegistry.AddTrigger(m_updaterId, doc, categoryFilter, Element.GetChangeTypeParameter(typeParameter));
				}
				catch (Autodesk.Revit.Exceptions.InvalidOperationException ex)
				{
					doc.Application.WriteJournalComment("CRevTypeChangeUpdater::registerUpdater exception: " + ex.Message, false);
				}
			}
			GC.KeepAlive(this);
		}

		public override void Execute(UpdaterData data)
		{
			if (data.GetDocument().IsFamilyDocument)
			{
				GC.KeepAlive(this);
				return;
			}
			Document document = data.GetDocument();
			CRevDocument revDocument = CRevDocument.get(document);
			bool connectorsUpdated = false;
			using (IEnumerator<ElementId> enumerator = data.GetModifiedElementIds().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ElementId current = enumerator.Current;
					using (CRevElement item = new CRevElement(document, current))
					{
						int partTypeQpd;
						// Any element that cannot be edited, or whose part type is not 301 or 302,
						// is skipped and processing moves on to the next element.
						if (!item.PermissionToEdit)
						{
							GC.KeepAlive(this);
							continue;
						}
						if ((partTypeQpd = item.PartTypeQpd) != 301 && partTypeQpd != 302)
						{
							GC.KeepAlive(this);
							continue;
						}
						List<BuiltInCategory> categories = new List<BuiltInCategory>();
						categories.Add(BuiltInCategory.OST_MechanicalEquipment);
						// The category list is replaced just before the update and
						// setSupportAllCategories follows right after, so the narrowed filter
						// applies only to that one call.
						revDocument.virtualData.categories = categories;
						// Once any element reports an update, the flag stays true for all
						// remaining elements.
						connectorsUpdated = CRevRadiator.updateConnectorLocationParameters(item) || connectorsUpdated;
						revDocument.virtualData.setSupportAllCategories();
						if (!connectorsUpdated)
						{
							GC.KeepAlive(this);
							continue;
						}
					}
				}
			}
			// Regeneration runs only when any processed element reported updated connectors.
			if (connectorsUpdated)
			{
				data.GetDocument().Regenerate();
			}
			GC.KeepAlive(this);
		}

		public override string GetUpdaterName()
		{
			return "BelviLix for Revit type change updater";
		}
	}
}
