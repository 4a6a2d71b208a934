/*
 * Revit updater that fills production-model parameters on tap elements when elements are added to
 * a project document. Execute wraps each added id in a CRevDetailedElement, disposes it after use,
 * and passes taps to the static setProdModelParameters, which can also be called directly. That
 * method looks up the tap's main curve. It then writes diameter and angle on category -2008010
 * parts of type 10 or 11, or the host pipe outer diameter on category -2008049 parts of type 21 or
 * 22. Execute writes any exception to the journal instead of letting it escape.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

using Welvidor;
using Welvidor.BelviLix;

namespace Welvidor.BelviLix
{
	public class CRevProductionModelUpdater : CRevUpdater
	{
		public CRevProductionModelUpdater(UpdaterId updaterId)
			: base(updaterId)
		{
		}

		public override void Execute(UpdaterData data)
		{
			string text = null;
			// Family documents are ignored, and m_document is replaced only for project documents.
			if (data.GetDocument().IsFamilyDocument)
			{
				GC.KeepAlive(this);
				return;
			}
			m_document = data.GetDocument();
			try
			{
				using (IEnumerator<ElementId> enumerator = data.GetAddedElementIds().GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ElementId current = enumerator.Current;
						using (CRevDetailedElement item = new CRevDetailedElement(m_document, current))
						{
							if (!item.isTap())
							{
								continue;
							}
							setProdModelParameters(item);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The journal entry joins the class name, the exception's namespace and type, its
				// message and its stack trace, separated by line breaks.
				text = "CRevProductionModelUpdater" + ex.GetType().Namespace + "::" + ex.GetType().Name + "\n\r" + ex.Message + "\n\r" + ex.StackTrace;
				m_document.Application.WriteJournalComment(text, true);
			}
			GC.KeepAlive(this);
		}

		public override string GetUpdaterName()
		{
			return "BelviLix for Revit Production model updater";
		}

		public static void setProdModelParameters(CRevDetailedElement elem)
		{
			double angle = 0.0;
			CRevCurveElement mainCurve = null;
			if (!elem.isTap())
			{
				return;
			}
			// For this category, a tap whose first end connector is not round, or whose ShapeID is
			// missing, empty or zero, is left unchanged; int.Parse throws on a non-numeric
			// ShapeID, and Execute catches that when it is the caller.
			if (elem.category64 == -2008010)
			{
				if (elem.endConnectors.size > 0 && !elem.endConnectors.connectorAt(0).isRound())
				{
					return;
				}
				string shapeId = string.Empty;
				if (!elem.TypeParameters.tryGetValue<string>("ShapeID", ref shapeId))
				{
					return;
				}
				if (string.IsNullOrEmpty(shapeId))
				{
					return;
				}
				if (int.Parse(shapeId) == 0)
				{
					return;
				}
			}
			mainCurve = CRevCurveElement.tapMainCurve(elem);
			if ((object)mainCurve == null)
			{
				return;
			}
			if (elem.category64 == -2008010 && (elem.partType == 10 || elem.partType == 11))
			{
				// Parameters are set only when the tap has exactly two end neighbours, because the
				// angle is measured between their two directions.
				if (elem.endNeighbours.size == 2)
				{
					if (elem.Parameters.paramExists("D1") && !elem.Parameters.parameter("D1").isReadOnly)
					{
						elem.Parameters.setValue("D1", mainCurve.diameter_mm, UnitTypeId.Millimeters);
					}
					if (elem.Parameters.paramExists("A"))
					{
						angle = elem.endNeighbours.connectorAt(1).direction.AngleTo(elem.endNeighbours.connectorAt(0).direction);
						// Folds the angle into the range 0 to π/2; for example, 2.5 rad between
						// the neighbour directions becomes π − 2.5 ≈ 0.64 rad.
						if (angle > Math.PI / 2.0)
						{
							angle = Math.PI - angle;
						}
						if (!elem.Parameters.parameter("A").isReadOnly)
						{
							elem.Parameters.setValue<double>("A", angle);
						}
					}
					// Regeneration runs whenever there are two neighbours, even if neither
					// parameter could be written.
					elem.element.Document.Regenerate();
				}
				return;
			}
			// Parts outside both category and part-type pairs are returned from without any
			// change.
			if (elem.category64 == -2008049 && (elem.partType == 21 || elem.partType == 22))
			{
				if (elem.Parameters.paramExists("Host Pipe Outer Diameter") && !elem.Parameters.parameter("Host Pipe Outer Diameter").isReadOnly)
				{
					elem.Parameters.setValue("Host Pipe Outer Diameter", mainCurve.outerDiameter_mm, UnitTypeId.Millimeters);
				}
			}
		}
	}
}
